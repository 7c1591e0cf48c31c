/*
 * Callback type that receives Branch session options as a string map, together with a Branch error
 * value.
 */
using System.Collections.Generic;
using BranchXamarinSDK;

namespace Dorladex.Apps
{
	public delegate void BranchSessionCallback(Dictionary<string, string> options, BranchError error);
}
