// Stands in for Mono.Android: Android.Net (Uri, parsed as Android parses it).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;

namespace Android.Net
{
    /// <summary>An immutable URI reference (hierarchical or opaque, as Android parses it).</summary>
    public abstract class Uri : Java.Lang.Object, IParcelable, Java.Lang.IComparable
    {
        public abstract string Scheme { get; }
        public abstract string SchemeSpecificPart { get; }
        public abstract string Authority { get; }
        public abstract string Host { get; }
        public abstract int Port { get; }
        public abstract string Path { get; }
        public abstract string Query { get; }
        public abstract string Fragment { get; }
        public abstract IList<string> PathSegments { get; }
        public abstract bool IsHierarchical { get; }

        public string LastPathSegment
        {
            get { return PathSegments.LastOrDefault(); }
        }

        public static Uri Parse(string uriString)
        {
            if (uriString == null)
            {
                throw new Java.Lang.NullPointerException("uriString");
            }

            return new StringUri(uriString);
        }

        public static Uri FromFile(Java.IO.File file)
        {
            if (file == null)
            {
                throw new Java.Lang.NullPointerException("file");
            }

            // Each segment is escaped with EscapeDataString, which also escapes ! ' ( ) *.
            // Android's fromFile leaves those characters as they are.
            return new StringUri("file://" + string.Join("/", file.AbsolutePath.Split('/').Select(global::System.Uri.EscapeDataString)));
        }

        public string GetQueryParameter(string key)
        {
            if (!IsHierarchical)
            {
                // Android throws UnsupportedOperationException here, not
                // InvalidOperationException.
                throw new InvalidOperationException("This isn't a hierarchical URI.");
            }

            foreach (var pair in (Query ?? string.Empty).Split('&'))
            {
                var eq = pair.IndexOf('=');
                var name = global::System.Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));

                if (name == key)
                {
                    return eq < 0 ? string.Empty : global::System.Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
                }
            }

            return null;
        }

        public int CompareTo(Java.Lang.Object another)
        {
            return string.CompareOrdinal(ToString(), another?.ToString());
        }

        public override bool Equals(object obj)
        {
            return obj is Uri other && other.ToString() == ToString();
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        private sealed class StringUri : Uri
        {
            private readonly string text;
            private readonly string scheme;
            private readonly string ssp;
            private readonly string fragment;

            public StringUri(string text)
            {
                this.text = text;
                var hash = text.IndexOf('#');
                fragment = hash < 0 ? null : global::System.Uri.UnescapeDataString(text.Substring(hash + 1));
                var main = hash < 0 ? text : text.Substring(0, hash);
                var colon = main.IndexOf(':');
                var slash = main.IndexOf('/');
                // A colon at the start or after the first slash gives no scheme here. Android
                // takes everything before the first colon as the scheme.
                scheme = colon > 0 && (slash < 0 || colon < slash) ? main.Substring(0, colon) : null;
                ssp = scheme == null ? main : main.Substring(colon + 1);
            }

            public override string Scheme { get { return scheme; } }
            public override string SchemeSpecificPart { get { return global::System.Uri.UnescapeDataString(ssp); } }
            public override string Fragment { get { return fragment; } }
            public override bool IsHierarchical { get { return scheme == null || ssp.StartsWith("/", StringComparison.Ordinal); } }

            private string EncodedAuthority
            {
                get
                {
                    if (!ssp.StartsWith("//", StringComparison.Ordinal))
                    {
                        return null;
                    }

                    var end = ssp.IndexOfAny(new[] { '/', '?' }, 2);
                    return end < 0 ? ssp.Substring(2) : ssp.Substring(2, end - 2);
                }
            }

            public override string Authority
            {
                get { return EncodedAuthority == null ? null : global::System.Uri.UnescapeDataString(EncodedAuthority); }
            }

            public override string Host
            {
                get
                {
                    var authority = Authority;

                    if (authority == null)
                    {
                        return null;
                    }

                    var at = authority.LastIndexOf('@');
                    var host = at < 0 ? authority : authority.Substring(at + 1);
                    var colon = host.LastIndexOf(':');
                    return colon < 0 || host.EndsWith("]", StringComparison.Ordinal) ? host : host.Substring(0, colon);
                }
            }

            public override int Port
            {
                get
                {
                    var authority = Authority;
                    var colon = authority == null ? -1 : authority.LastIndexOf(':');
                    return colon >= 0 && int.TryParse(authority.Substring(colon + 1), out var port) ? port : -1;
                }
            }

            private string EncodedPathAndQuery
            {
                get
                {
                    if (!IsHierarchical)
                    {
                        return null;
                    }

                    var authority = EncodedAuthority;
                    return authority == null ? ssp : ssp.Substring(2 + authority.Length);
                }
            }

            public override string Path
            {
                get
                {
                    var rest = EncodedPathAndQuery;

                    if (rest == null)
                    {
                        return null;
                    }

                    var q = rest.IndexOf('?');
                    return global::System.Uri.UnescapeDataString(q < 0 ? rest : rest.Substring(0, q));
                }
            }

            /// <summary>
            /// The query stays encoded, unlike Android's getQuery, which decodes it.
            /// GetQueryParameter needs the encoded form so it can split on &amp; and =.
            /// </summary>
            public override string Query
            {
                get
                {
                    var rest = EncodedPathAndQuery;
                    var q = rest == null ? -1 : rest.IndexOf('?');
                    return q < 0 ? null : rest.Substring(q + 1);
                }
            }

            /// <summary>
            /// This splits the already decoded path, so an encoded slash inside a segment splits
            /// that segment in two. Android splits the encoded path and then decodes each segment.
            /// </summary>
            public override IList<string> PathSegments
            {
                get { return (Path ?? string.Empty).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList(); }
            }

            public override string ToString()
            {
                return text;
            }
        }
    }
}
