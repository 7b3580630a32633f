/*
 * Checks every binding on every element found under a container by running that binding's
 * validation rules against the element's current property value. With updateBinding, each failing
 * binding also pushes its value to the source, so the binding's own validation runs and records
 * the error on the element.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

namespace AlbeLix.Helper
{
    public static class ValidationHelper
    {
        public static bool AreAllRulesInUiElementValid(System.Windows.FrameworkElement container, bool updateBinding = true)
        {
            var ret = true;
            var all = ViewHelper.GetAllUiElements(container);
            foreach (var uiElement in all)
            {
                foreach (var property in ViewHelper.GetDependencyProperties(uiElement))
                {
                    var binding = BindingOperations.GetBinding(uiElement, property);
                    if (binding != null)
                    {
                        // All stops at the first failing rule, and a binding with no rules counts
                        // as valid.
                        var valid = binding.ValidationRules.All(rule => rule.Validate(uiElement.GetValue(property), System.Globalization.CultureInfo.CurrentCulture).IsValid);
                        if (valid == false)
                        {
                            // Without updateBinding the first failure ends the scan, so later
                            // bindings are neither checked nor updated.
                            if (!updateBinding) return false;
                            ret = false;
                            var bindex = uiElement.GetBindingExpression(property);
                            bindex?.UpdateSource();
                        }

                    }
                }
            }

            return ret;
        }
    }
}
