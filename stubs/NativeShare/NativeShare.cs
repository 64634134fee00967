// Stand-in for the native share sheet plugin (NativeShareNamespace), not the plugin itself: no device, the share is logged.
using System.Collections.Generic;
using UnityEngine;

namespace NativeShareNamespace
{
    public class NativeShare
    {
        private readonly List<string> _files = new List<string>();

        public NativeShare AddFile(string filePath)
        {
            _files.Add(filePath);
            return this;
        }

        public void Share()
        {
            Debug.Log("share " + string.Join(", ", _files));
        }
    }
}
