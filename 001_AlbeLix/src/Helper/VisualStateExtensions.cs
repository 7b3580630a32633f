using System;
using System.Windows;

namespace AlbeLix.Helper
{
	/// <summary>
	/// Attached properties that copy the visual state groups of a template's root element onto the
	/// target element.
	/// </summary>
	public class VisualStateExtensions : DependencyObject
	{
		/// <summary>
		/// Gibt eine DataTemplate zurück, die eine oder mehrere VisualStateGroup-Instanzen enthält.
		/// </summary>
		public static readonly DependencyProperty VisualStateGroupTemplateProperty =
				DependencyProperty.RegisterAttached(
						"VisualStateGroupTemplate",
						typeof(DataTemplate),
						typeof(VisualStateExtensions),
						new PropertyMetadata(null));


		/// <summary>
		/// Gibt eine DataTemplate zurück, die eine oder mehrere VisualStateGroup-Instanzen enthält.
		/// </summary>
		public static readonly DependencyProperty VisualStateFromTemplateProperty =
				DependencyProperty.RegisterAttached(
						"VisualStateFromTemplate",
						typeof(DataTemplate),
						typeof(VisualStateExtensions),
						new PropertyMetadata(null, VisualStateFromTemplateChanged));

		/// <summary>
		/// VisualState von Template übernehmen.
		/// </summary>
		public static void SetVisualStateGroupTemplate(UIElement element, DataTemplate value)
		{
			element.SetValue(VisualStateGroupTemplateProperty, value);
		}

		/// <summary>
		/// Hole DataTemplate mit VisualState
		/// </summary>
		public static DataTemplate GetVisualStateGroupTemplate(UIElement element)
		{
			return (DataTemplate)element.GetValue(VisualStateGroupTemplateProperty);
		}

		/// <summary>
		/// GetOverWidth (Obsolete)
		/// </summary>
		[Obsolete("Use attached property `VisualStateGroupTemplate` instead.")]
		public static DataTemplate GetOverWidth(UIElement element)
		{
			return (DataTemplate)element.GetValue(VisualStateGroupTemplateProperty);
		}

		/// <summary>
		/// VisualState von Template übernehmen.
		/// </summary>
		public static void SetVisualStateFromTemplate(UIElement element, DataTemplate value)
		{
			element.SetValue(VisualStateFromTemplateProperty, value);
		}

		/// <summary>
		/// Hole DataTemplate mit VisualState
		/// </summary>
		public static DataTemplate GetVisualStateFromTemplate(UIElement element)
		{
			return (DataTemplate)element.GetValue(VisualStateFromTemplateProperty);
		}

		/// <summary>
		/// Only FrameworkElements are handled. Setting null or a template whose root is not a
		/// FrameworkElement leaves the existing groups unchanged.
		/// </summary>
		static void VisualStateFromTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			FrameworkElement element = d as FrameworkElement;
			if (element != null)
			{
				// Alle VisualStates löschen die bereits drin sind.
				var visualStateGroups = VisualStateManager.GetVisualStateGroups(element);
				if (visualStateGroups != null)
				{
					DataTemplate visualStates = (DataTemplate)e.NewValue;
					// Each change loads a fresh copy of the template, so the groups added below
					// come from that new instance.
					FrameworkElement frameworkElement = visualStates?.LoadContent() as FrameworkElement;

					if (frameworkElement == null)
					{
						return;
					}

					var newVisualStateGroups = VisualStateManager.GetVisualStateGroups(frameworkElement);
					// Existing groups are cleared only when the template provides at least one
					// group, so an empty template never strips the element's states.
					if (newVisualStateGroups != null && newVisualStateGroups.Count > 0)
					{
						visualStateGroups.Clear();

						foreach (var visualState in newVisualStateGroups)
						{
							visualStateGroups.Add(visualState);
						}
					}
				}

				// Runs even when no groups were replaced.
				element.UpdateLayout();
			}
		}
	}
}
