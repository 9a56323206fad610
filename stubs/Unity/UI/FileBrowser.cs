// Stands in for the Simple File Browser asset (SimpleFileBrowser.FileBrowser): the dialog waits for
// the host, which answers with Submit(path) or Cancel().
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace SimpleFileBrowser
{
    public static class FileBrowser
    {
        public delegate void OnSuccess(string[] paths);
        public delegate void OnCancel();

        public enum PickMode { Files = 0, Folders = 1, FilesAndFolders = 2 }

        public class Filter
        {
            public readonly string name;
            public readonly string[] extensions;

            public Filter(string name, params string[] extensions)
            {
                this.name = name;
                this.extensions = extensions.Select(e => e.ToLowerInvariant()).ToArray();
            }
        }

        static Filter[] filters = new Filter[0];
        static bool showAllFiles = true;
        static PickMode pickMode;
        static OnSuccess onSuccess;
        static OnCancel onCancel;

        public static bool IsOpen { get; private set; }
        public static bool Success { get; private set; }
        public static string[] Result { get; private set; }

        public static void SetFilters(bool showAllFilesFilter, params Filter[] filters)
        {
            showAllFiles = showAllFilesFilter;
            FileBrowser.filters = filters ?? new Filter[0];
        }

        public static bool ShowLoadDialog(OnSuccess onSuccess, OnCancel onCancel, PickMode pickMode, bool allowMultiSelection = false,
            string initialPath = null, string initialFilename = null, string title = "Load", string loadButtonText = "Select")
        {
            // No dialog is drawn in this stub, unlike the asset: allowMultiSelection, initialPath,
            // initialFilename and loadButtonText are ignored, and the result waits for the host to
            // call Submit or Cancel, so Result holds at most one path.
            if (IsOpen) return false;
            FileBrowser.onSuccess = onSuccess;
            FileBrowser.onCancel = onCancel;
            FileBrowser.pickMode = pickMode;
            Success = false;
            Result = null;
            IsOpen = true;
            Engine.Out.WriteLine("FileBrowser open " + title);
            return true;
        }

        public static void HideDialog(bool invokeCancelCallback = false)
        {
            if (!IsOpen) return;
            Close(false, null);
            if (invokeCancelCallback) onCancel?.Invoke();
        }

        // Host hook: picks a file; refused (dialog stays open) when it does not exist or fits no filter.
        public static bool Submit(string path)
        {
            if (!IsOpen || string.IsNullOrEmpty(path)) return false;
            path = Path.GetFullPath(path);
            bool exists = pickMode switch
            {
                PickMode.Files => File.Exists(path),
                PickMode.Folders => Directory.Exists(path),
                _ => File.Exists(path) || Directory.Exists(path)
            };
            if (!exists || (File.Exists(path) && !Accepts(path))) return false;
            Close(true, new[] { path });
            onSuccess?.Invoke(Result);
            return true;
        }

        // Host hook: the user closes the dialog.
        public static void Cancel() => HideDialog(true);

        static bool Accepts(string path)
        {
            if (showAllFiles || filters.Length == 0) return true;
            string name = Path.GetFileName(path).ToLowerInvariant();
            return filters.Any(f => f.extensions.Any(e => name.EndsWith(e, StringComparison.Ordinal)));
        }

        static void Close(bool success, string[] result)
        {
            IsOpen = false;
            Success = success;
            Result = result;
        }
    }
}
