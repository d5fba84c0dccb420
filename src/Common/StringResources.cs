/*
 * Reads an embedded resource once, on first use, into a table of strings keyed by each string's
 * start offset, and serves lookups from it; DecryptString yields the resource name.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class StringResources
{
    private delegate string StringDecoder(Int32 a);

    private sealed class ResourceTable
    {
        /// <summary>
        /// Must come before Instance because static initializers run in textual order and the
        /// constructor calls this delegate.
        /// </summary>
        private static readonly StringDecoder decoder = new StringDecoder(StringResources.DecryptString);

        public static readonly ResourceTable Instance = new ResourceTable();

        Dictionary<Int32, string> entries = new Dictionary<Int32, String>();

        private ResourceTable()
        {
            Stream stream = ResourceLoader.ToStringTable(System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(ResourceTable)).Assembly.GetManifestResourceStream(decoder(0)));
            using (BinaryReader reader = new BinaryReader(stream))
            {
                Int64 length = stream.Length;

                while (stream.Position < length)
                {
                    // The key uses the offset before ReadString advances it, so the entry at
                    // offset 0 gets (0 + 8) ^ 36920 = 36912.
                    entries.Add(((Int32)stream.Position + 8) ^ 36920, reader.ReadString());
                }
            }
        }

        public String GetEntry(Int32 key)
        {
            // A key with no entry throws KeyNotFoundException.
            return entries[key];
        }
    }

    public static string LookupString(Int32 key)
    {
        return ResourceTable.Instance.GetEntry(key);
    }

    public static string DecryptString(Int32 a)
    {
        var s = "+\u001A1\u0008".ToCharArray();
        int b = s.Length;
        while (--b >= 0)
            s[b] = (char)(s[b] ^ 126 ^ a);
        return new string(s);
    }
}
