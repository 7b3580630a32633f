/*
 * Tracks whether a TextBlock's text is visually trimmed and can show the full text as a tooltip. A
 * class handler for SizeChanged on every TextBlock calls DetectTextTrimmed. That method writes the
 * read-only IsTrimmed value, measured by NeedsTrim, and adds or removes a tooltip according to
 * AutoToolTipWhenTrimmed. NeedsTrim formats the text with the block's font and compares the result
 * against the available space.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EasyBackup.View.Extensions
{
    public static class TextBlockHelper
    {
        /// <summary>
        /// Because of Inherits, setting this property on a container applies it to every descendant
        /// TextBlock.
        /// </summary>
        public static readonly DependencyProperty AutoToolTipWhenTrimmedProperty =
            DependencyProperty.RegisterAttached("AutoToolTipWhenTrimmed", typeof(bool), typeof(TextBlockHelper),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));
        /// <summary>
        /// The key is private, so only this class can write IsTrimmed, while others can only read
        /// or bind to it.
        /// </summary>
        private static readonly DependencyPropertyKey IsTrimmedPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly("IsTrimmed", typeof(bool), typeof(TextBlockHelper),
                new PropertyMetadata(false));
        public static readonly DependencyProperty IsTrimmedProperty = IsTrimmedPropertyKey.DependencyProperty;

        static TextBlockHelper()
        {
            // Passing true as the last argument means the handler still runs when another handler
            // has already marked SizeChanged as handled.
            EventManager.RegisterClassHandler(typeof(TextBlock), FrameworkElement.SizeChangedEvent,
                new SizeChangedEventHandler(TextBlock_SizeChanged), true);
        }

        [AttachedPropertyBrowsableForType(typeof(TextBlock))]
        public static bool GetAutoToolTipWhenTrimmed(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoToolTipWhenTrimmedProperty);
        }

        public static void SetAutoToolTipWhenTrimmed(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoToolTipWhenTrimmedProperty, value);
        }

        [AttachedPropertyBrowsableForType(typeof(TextBlock))]
        public static bool GetIsTrimmed(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsTrimmedProperty);
        }

        /// <summary>
        /// 检测文本是否超出最大范围, 返回是否需要截断.
        /// </summary>
        /// <param name="textBlock"></param>
        /// <param name="text">文本内容, 为语言绑定的情况下需要外部传入</param>
        /// <param name="maxWidth">指定最大宽度, 为null时使用实际宽度</param>
        /// <param name="maxHeight">指定最大高度, 为null时使用实际高度</param>
        /// <returns></returns>
        public static bool NeedsTrim(this TextBlock textBlock, string text = null, double? maxWidth = null, double? maxHeight = null)
        {
            // An empty string returns false at once, while null falls back to the block's own
            // Text.
            if (text == string.Empty)
                return false;
            // Before arrange, ActualWidth and ActualHeight may not reflect the final layout, so
            // the method reports no trimming.
            if (!textBlock.IsArrangeValid)
                return false;
            text = text ?? textBlock.Text;
            maxWidth = maxWidth ?? textBlock.ActualWidth;
            maxHeight = maxHeight ?? textBlock.ActualHeight;

            var typeface = new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch);
            var formattedText = new FormattedText(
                text, Thread.CurrentThread.CurrentCulture, textBlock.FlowDirection,
                typeface, textBlock.FontSize, textBlock.Foreground, VisualTreeHelper.GetDpi(textBlock).PixelsPerDip);
            // The extra 0.5 gives a half-unit tolerance. Text counts as trimmed when its longest
            // unbreakable run, MinWidth, is wider than this width.
            formattedText.MaxTextWidth = maxWidth.Value - textBlock.Padding.Left - textBlock.Padding.Right + 0.5;
            if (formattedText.MinWidth > formattedText.MaxTextWidth)
                return true;
            // Example: a wrapped height of 40 with an actual height of 32 and no padding gives 40
            // - 32 = 8, which is at least 0.5, so the method returns true.
            if (formattedText.Height - (maxHeight.Value - textBlock.Padding.Top - textBlock.Padding.Bottom) >= 0.5)
                return true;
            return false;
        }

        private static void DetectTextTrimmed(TextBlock textBlock)
        {
            // With trimming turned off, IsTrimmed is reset to false, and the tooltip is left
            // unchanged.
            if (textBlock.TextTrimming == TextTrimming.None)
            {
                textBlock.SetValue(IsTrimmedPropertyKey, false);
                return;
            }
            var isTrimmed = textBlock.Dispatcher.Invoke(() => NeedsTrim(textBlock), System.Windows.Threading.DispatcherPriority.DataBind);
            textBlock.SetValue(IsTrimmedPropertyKey, isTrimmed);
            if (isTrimmed && textBlock.GetValue(AutoToolTipWhenTrimmedProperty).Equals(true))
            {
                ToolTipService.SetToolTip(textBlock, textBlock.Text);
            }
            else if (textBlock.Text == textBlock.ToolTip as string)
            {
                ToolTipService.SetToolTip(textBlock, null);
            }
        }

        private static void TextBlock_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Height-only changes are ignored, and detection runs only when the width changes.
            if (!e.WidthChanged)
                return;
            DetectTextTrimmed(sender as TextBlock);
        }
    }
}
