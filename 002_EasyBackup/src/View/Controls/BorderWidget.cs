/*
 * Defines a templated ContentControl whose template is expected to supply a content border, a
 * header content presenter and a header title text block, the three named parts declared below.
 * The class holds no logic of its own. It only registers dependency properties for header and
 * content layout, each flagged AffectsRender so that any change makes WPF redraw the control. Any
 * visual effect these values have comes from the template that uses them.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace EasyBackup.View.Controls
{
    /// <summary>
    /// The TemplatePart attributes tell designers and tools which named elements, of which types, a
    /// replacement template should contain. If a part is renamed in the template, these attributes
    /// no longer match it.
    /// </summary>
    [TemplatePart(Name = "PART_ContentBorder", Type = typeof(Border))]
    [TemplatePart(Name = "PART_HeaderContentPresenter", Type = typeof(ContentPresenter))]
    [TemplatePart(Name = "PART_HeaderTitle", Type = typeof(TextBlock))]
    public class BorderWidget : ContentControl
    {
        /// <summary>
        /// Browsable and Category list the property in the designer's property grid under a Custom
        /// group. The same pair is repeated on every property below.
        /// </summary>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Custom")]
        public Thickness ContentPadding
        {
            get { return (Thickness)GetValue(ContentPaddingProperty); }
            set { SetValue(ContentPaddingProperty, value); }
        }

        /// <summary>
        /// Defaults to a thickness of zero on all four sides.
        /// </summary>
        public static readonly DependencyProperty ContentPaddingProperty =
            DependencyProperty.Register("ContentPadding", typeof(Thickness), typeof(BorderWidget), new FrameworkPropertyMetadata(new Thickness(0), FrameworkPropertyMetadataOptions.AffectsRender));

        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Custom")]
        public Panel HeaderContent
        {
            get { return (Panel)GetValue(HeaderContentProperty); }
            set { SetValue(HeaderContentProperty, value); }
        }

        /// <summary>
        /// Typed as Panel, so only a panel such as a Grid or StackPanel can be assigned as header
        /// content. Defaults to null.
        /// </summary>
        public static readonly DependencyProperty HeaderContentProperty =
            DependencyProperty.Register("HeaderContent", typeof(Panel), typeof(BorderWidget), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Custom")]
        public Thickness HeaderPadding
        {
            get { return (Thickness)GetValue(HeaderPaddingProperty); }
            set { SetValue(HeaderPaddingProperty, value); }
        }

        public static readonly DependencyProperty HeaderPaddingProperty =
            DependencyProperty.Register("HeaderPadding", typeof(Thickness), typeof(BorderWidget), new FrameworkPropertyMetadata(new Thickness(0), FrameworkPropertyMetadataOptions.AffectsRender));


        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Custom")]
        public Style HeaderTitleStyle
        {
            get { return (Style)GetValue(HeaderTitleStyleProperty); }
            set { SetValue(HeaderTitleStyleProperty, value); }
        }

        /// <summary>
        /// Null by default, so no style is applied through this property unless one is set.
        /// </summary>
        public static readonly DependencyProperty HeaderTitleStyleProperty =
            DependencyProperty.Register("HeaderTitleStyle", typeof(Style), typeof(BorderWidget), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Custom")]
        public bool ShowHeader
        {
            get { return (bool)GetValue(ShowHeaderProperty); }
            set { SetValue(ShowHeaderProperty, value); }
        }

        /// <summary>
        /// ShowHeader defaults to true while ShowTitle defaults to false, so setting Title alone
        /// leaves ShowTitle off.
        /// </summary>
        public static readonly DependencyProperty ShowHeaderProperty =
            DependencyProperty.Register("ShowHeader", typeof(bool), typeof(BorderWidget), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Custom")]
        public bool ShowTitle
        {
            get { return (bool)GetValue(ShowTitleProperty); }
            set { SetValue(ShowTitleProperty, value); }
        }

        public static readonly DependencyProperty ShowTitleProperty =
            DependencyProperty.Register("ShowTitle", typeof(bool), typeof(BorderWidget), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Custom")]
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Defaults to an empty string rather than null, so Title reads as null only if null is set
        /// explicitly.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(BorderWidget), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsRender));

    }
}
