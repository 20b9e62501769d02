// Stands in for Unity's WWW and WWWForm. No remote server can be reached: the web folder setting
// stands in for them, the URL's path being the file's path in it; a missing file is an error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        public readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        public void AddField(string name, string value) => fields[name] = value;
    }

    public class WWW
    {
        public byte[] bytes { get; } = new byte[0];
        public string error { get; }
        public bool isDone => true;
        public string text => Encoding.UTF8.GetString(bytes);

        public WWW(string url, WWWForm form = null)
        {
            string file = null;
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && (uri.Scheme == "http" || uri.Scheme == "https"))
                file = Path.Combine(Settings.WebFolder, uri.AbsolutePath.TrimStart('/'));
            if (file != null && File.Exists(file)) bytes = File.ReadAllBytes(file);
            else error = "404 Not Found";
        }

        /// <summary>Sizes the texture to a PNG answer's header; no pixels are kept.</summary>
        public void LoadImageIntoTexture(Texture2D texture)
        {
            if (bytes.Length < 24 || bytes[1] != 'P' || bytes[2] != 'N' || bytes[3] != 'G') return;
            texture.width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
            texture.height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
        }

    }
}
