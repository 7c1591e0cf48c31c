/*
 * Callback type that receives a Branch URL string together with a Branch error value.
 */
using BranchXamarinSDK;

namespace Dorladex.Apps {
  public delegate void BranchUrlCallback(string url, BranchError error);
}
