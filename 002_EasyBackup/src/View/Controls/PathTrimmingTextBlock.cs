/*
 * Shows a file system path in a TextBlock and shortens it with ellipsis characters, one step at a
 * time, until the NeedsTrim extension stops reporting that it needs trimming. Before the control
 * is loaded, PathChanged sets Text synchronously and trims only against MaxInitialWidth. Once
 * loaded, path changes, the Loaded event and size changes all go through TrimPathAsync, which
 * queues TrimPath on the dispatcher. TrimPath splits the path once and then calls ReducePathLength
 * repeatedly, shortening the directory first, then the drive, then the file name and extension.
 * When SetToolTipWhenTrimmed is on, the full path is the tooltip only while the text is shortened.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using EasyBackup.Helpers;
using EasyBackup.View.Extensions;

namespace EasyBackup.View.Controls
{
    public class PathTrimmingTextBlock : TextBlock
    {
        #region StaticFields

        public static readonly DependencyProperty SetToolTipWhenTrimmedProperty =
            DependencyProperty.Register(nameof(SetToolTipWhenTrimmed), typeof(bool),
                typeof(PathTrimmingTextBlock), new UIPropertyMetadata(true));

        public static readonly DependencyProperty MaxInitialWidthProperty =
            DependencyProperty.Register(nameof(MaxInitialWidth), typeof(double),
                typeof(PathTrimmingTextBlock), new UIPropertyMetadata(double.PositiveInfinity));

        public static readonly DependencyProperty PathProperty = DependencyProperty.Register(nameof(Path),
            typeof(string), typeof(PathTrimmingTextBlock), new UIPropertyMetadata(null,
                PathChanged));

        public static readonly DependencyProperty ExpandEnvironmentVariablesProperty =
            DependencyProperty.Register(
                nameof(ExpandEnvironmentVariables),
                typeof(bool),
                typeof(PathTrimmingTextBlock),
                new PropertyMetadata(false));

        /// <summary>
        /// Captures an optional upper-case drive such as C:\, the directory, and then either a
        /// trailing backslash or a final \name.ext. For C:\Users\docs\report.pdf the groups are
        /// C:\, Users\docs, report and pdf. FileName is greedy, so a.b.c gives file a.b and
        /// extension c.
        /// </summary>
        private static readonly Regex _pathSplitRegex = new Regex(@"^(?<Drive>[A-Z]+\:\\)?(?<Directory>.*?[^\\])(\\|\\(?<FileName>[^\\]*)\.(?<Extension>[^\\\.]+))?$");

        #endregion

        #region Properties

        public bool SetToolTipWhenTrimmed
        {
            get => (bool)GetValue(SetToolTipWhenTrimmedProperty);
            set => SetValue(SetToolTipWhenTrimmedProperty, value);
        }

        public double MaxInitialWidth
        {
            get => (double)GetValue(MaxInitialWidthProperty);
            set => SetValue(MaxInitialWidthProperty, value);
        }

        public string Path
        {
            get => (string)GetValue(PathProperty);
            set => SetValue(PathProperty, value);
        }

        public bool ExpandEnvironmentVariables
        {
            get => (bool)GetValue(ExpandEnvironmentVariablesProperty);
            set => SetValue(ExpandEnvironmentVariablesProperty, value);
        }

        #endregion

        #region Constructors

        public PathTrimmingTextBlock()
        {
            Loaded += OnLoaded;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Before loading there is no real size to measure against, so the text is set at once from
        /// the new value and trimmed only when MaxInitialWidth is finite. After loading, the
        /// current Path is trimmed against the control instead.
        /// </summary>
        private static void PathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBlock = (PathTrimmingTextBlock)d;
            if (!textBlock.IsLoaded)
            {
                var path = e.NewValue as string;

                if (textBlock.ExpandEnvironmentVariables && path != null)
                {
                    path = Environment.ExpandEnvironmentVariables(path);
                }

                if (textBlock.MaxInitialWidth < double.PositiveInfinity)
                {
                    textBlock.Text = textBlock.TrimPath(path, maxWidth: textBlock.MaxInitialWidth);
                }
                else
                {
                    textBlock.Text = path;
                }
            }
            else
            {
                textBlock.TrimPathAsync();
            }
        }

        /// <summary>
        /// Goes to a pool thread only to queue the trim back on the control's own thread at
        /// DataBind priority. The caller therefore returns at once, and TrimPath reads and writes
        /// the control's properties on the thread that owns them.
        /// </summary>
        private void TrimPathAsync()
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                Dispatcher.Invoke(() => { Text = TrimPath(); }, System.Windows.Threading.DispatcherPriority.DataBind);
            });
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            TrimPathAsync();

            // SizeChanged is attached here rather than in the constructor, so resizes before
            // loading start no trims.
            SizeChanged += OnSizeChanged;
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            TrimPathAsync();
        }

        /// <summary>
        /// When called with a path, as PathChanged does before loading, it trims that text as
        /// given. When called without one, it reads Path and expands environment variables itself,
        /// returning null when Path is null. maxWidth and maxHeight are passed to NeedsTrim
        /// unchanged.
        /// </summary>
        private string TrimPath(string path = null, double? maxWidth = null, double? maxHeight = null)
        {
            if (path == null)
            {
                if (Path == null)
                {
                    return null;
                }

                path = Path;
                if (ExpandEnvironmentVariables)
                {
                    path = Environment.ExpandEnvironmentVariables(path);
                }
            }

            bool shouldAddTooltip = SetToolTipWhenTrimmed;

            if (!this.NeedsTrim(path, maxWidth, maxHeight))
            {
                // clear tooltip if there is no trim needed
                if (shouldAddTooltip)
                    ToolTip = null;

                return path;
            }

            // keep tooltip with full path
            if (shouldAddTooltip)
                ToolTip = path;

            var retVal = path;
            // The parts are split once and then passed by ref, so each ReducePathLength call
            // continues from the previous call's shortened parts instead of starting over.
            var (drive, directory, fileName, extension) = SplitPath(retVal);

            // A do-while is used because NeedsTrim has already reported the full path as too long,
            // so at least one reduction is always made.
            do
            {
                retVal = ReducePathLength(ref drive, ref directory, ref fileName, ref extension);
            }
            while (this.NeedsTrim(retVal, maxWidth, maxHeight));

            return retVal;
        }

        /// <summary>
        /// Each call removes one more piece and returns the resulting display text. While any
        /// directory is left, it loses its first character: C:\Users\docs\report.pdf becomes
        /// C:\…sers\docs\report.pdf and so on, down to C:\…\report.pdf. The next call drops the
        /// drive, giving …\report.pdf when there is an extension.
        /// </summary>
        private static string ReducePathLength(ref string drive, ref string directory, ref string fileName,
            ref string extension)
        {
            var fileNameWithExtension = string.IsNullOrEmpty(extension)
                ? null
                : $"{fileName}.{extension}";

            if (!string.IsNullOrEmpty(directory))
            {
                directory = directory.Substring(1).TrimStart();
                if (string.IsNullOrEmpty(fileNameWithExtension))
                {
                    return ZetaLongPaths.ZlpPathHelper.Combine(drive, $"{'…'}{directory}");
                }

                return ZetaLongPaths.ZlpPathHelper.Combine(drive, $"{'…'}{directory}", fileNameWithExtension);
            }

            if (!string.IsNullOrEmpty(drive))
            {
                drive = null;
                if (!string.IsNullOrEmpty(fileNameWithExtension))
                {
                    return ZetaLongPaths.ZlpPathHelper.Combine($"{'…'}", fileNameWithExtension);
                }
            }

            // After that, the file name loses its last character while it is longer than the
            // extension, and then the extension shrinks. For example, report and pdf give
            // …repor…pdf, with an ellipsis marking each shortened part.
            string lastChars = string.Empty;
            if (!string.IsNullOrEmpty(fileName) && fileName.Length > (extension?.Length ?? 0))
            {
                fileName = fileName.Substring(0, fileName.Length - 1).TrimEnd();
                lastChars = $"{'…'}{fileName}{'…'}{extension}";
            }
            else if (!string.IsNullOrEmpty(extension))
            {
                extension = extension.Substring(0, extension.Length - 1);
                if (!string.IsNullOrEmpty(extension))
                {
                    lastChars = $"{'…'}{fileName}{'…'}{extension}{'…'}";
                }
                else
                {
                    lastChars = $"{'…'}{fileName}{'…'}";
                }
            }

            // An emptied part leaves two ellipses side by side, which collapse into one. When only
            // a lone ellipsis would remain, the empty string is returned instead.
            lastChars = lastChars.Replace($"{'…'}{'…'}", $"{'…'}");

            if (lastChars == $"{'…'}")
            {
                return string.Empty;
            }

            return lastChars;
        }

        private static (string Drive, string Directory, string FileName, string Extension) SplitPath(string text)
        {
            // Trailing backslashes and forward slashes are removed first, so C:\data\ is split as
            // C:\data.
            text = text.TrimEnd(ZetaLongPaths.ZlpPathHelper.DirectorySeparatorChar, ZetaLongPaths.ZlpPathHelper.AltDirectorySeparatorChar);

            var match = _pathSplitRegex.Match(text);
            if (match.Success)
            {
                return (
                    Drive: match.Groups["Drive"]?.Value,
                    Directory: match.Groups["Directory"]?.Value,
                    FileName: match.Groups["FileName"]?.Value,
                    Extension: match.Groups["Extension"]?.Value);
            }

            // When the regex does not match, every part is empty, so the first ReducePathLength
            // call returns the empty string.
            return (Drive: string.Empty, Directory: string.Empty, FileName: string.Empty, Extension: string.Empty);
        }

        #endregion
    }
}
