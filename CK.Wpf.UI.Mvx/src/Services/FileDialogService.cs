/*
 * All three dialogs go through Show. It sets the title, start folder and filter, runs the modal
 * dialog, and returns the chosen paths, or null when the dialog is not confirmed. The single-file
 * methods take the first path or pass the null on.
 */
using JALDATIX.Standard.Services;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Linq;

namespace JALDATIX.Wpf.UI.Mvx.Services
{
    /// <summary>
    /// The Windows file dialogs; each filter's extensions (such as "*.png") are offered together
    /// under its description.
    /// </summary>
    public class FileDialogService : IFileDialogService
    {
        public FileDialogPath OpenFileDialog(string title, string initialDirectory = null, List<FileDialogFilter> filters = null)
            => Show(new OpenFileDialog(), title, initialDirectory, filters)?.FirstOrDefault();

        public List<FileDialogPath> OpenMultiFileDialog(string title, string initialDirectory = null, List<FileDialogFilter> filters = null)
            => Show(new OpenFileDialog { Multiselect = true }, title, initialDirectory, filters);

        public FileDialogPath SaveFileDialog(string title, string initialDirectory = null, string fileName = null, List<FileDialogFilter> filters = null)
            => Show(new SaveFileDialog { FileName = fileName ?? string.Empty }, title, initialDirectory, filters)?.FirstOrDefault();

        private static List<FileDialogPath> Show(FileDialog dialog, string title, string initialDirectory, List<FileDialogFilter> filters)
        {
            dialog.Title = title;
            // An empty InitialDirectory leaves the starting folder to the dialog.
            dialog.InitialDirectory = initialDirectory ?? string.Empty;
            if (filters != null)
                dialog.Filter = string.Join("|", filters.Select(filter => $"{filter.Description}|{string.Join(";", filter.Extensions)}"));
            // ShowDialog returns a bool?, so only true counts; false and null both give null
            // rather than an empty list.
            return dialog.ShowDialog() == true ? dialog.FileNames.Select(name => new FileDialogPath(name)).ToList() : null;
        }
    }
}
