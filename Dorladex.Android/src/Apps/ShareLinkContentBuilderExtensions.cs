/*
 * Lets ShareLinkContent builders take a URL string: the string is parsed to an Android Uri, and
 * the result is cast back to the builder type so calls can be chained.
 */
using System;
using Xamarin.Facebook.Share.Model;
using Android.Net;

namespace Dorladex.Apps
{
    public static class ShareLinkContentBuilderExtensions
    {
        public static ShareLinkContent.Builder SetContentUrl(this ShareLinkContent.Builder builder, string url)
        {
            return (ShareLinkContent.Builder)builder.SetContentUrl(global::Android.Net.Uri.Parse(url));
        }
    }
}
