// Stand-in for the host library's dialog data exchange (PassLib.PlDataExchange): binds a control's
// text to a property of one or more objects. When the objects' values differ the control is
// indeterminate: it shows nothing, and GetData leaves the objects alone unless the user typed.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace PassLib
{
    public class PlDataExchange
    {
        private class Binding
        {
            public Control Control;
            public string Property;
            public List<object> Targets = new List<object>();
            public bool Indeterminate;
        }

        private readonly List<Binding> _bindings = new List<Binding>();

        /// <summary>Binds the control to the property of one more object.</summary>
        public void AddMultiItem(Control control, object target, string property)
        {
            Binding binding = _bindings.Find(b => b.Control == control);
            if (binding == null)
            {
                binding = new Binding { Control = control, Property = property };
                _bindings.Add(binding);
            }
            binding.Targets.Add(target);
        }

        /// <summary>Objects to controls.</summary>
        public void SetData()
        {
            foreach (Binding binding in _bindings)
            {
                string text = null;
                binding.Indeterminate = false;
                foreach (object target in binding.Targets)
                {
                    string value = Convert.ToString(PropertyOf(target, binding.Property).GetValue(target, null));
                    if (text != null && text != value)
                    {
                        binding.Indeterminate = true;
                    }
                    text = value;
                }
                binding.Control.Text = binding.Indeterminate ? string.Empty : (text ?? string.Empty);
            }
        }

        /// <summary>True when every determinate control's text converts to its property's type.</summary>
        public bool CheckData()
        {
            foreach (Binding binding in _bindings)
            {
                if (IsIndeterminate(binding.Control))
                {
                    continue;
                }
                try
                {
                    foreach (object target in binding.Targets)
                    {
                        Convert.ChangeType(binding.Control.Text, PropertyOf(target, binding.Property).PropertyType);
                    }
                }
                catch (FormatException)
                {
                    MessageBox.Show(string.Format("'{0}' is not a valid value.", binding.Control.Text));
                    binding.Control.Focus();
                    return false;
                }
            }
            return true;
        }

        /// <summary>The objects differed and the control is still empty.</summary>
        public bool IsIndeterminate(Control control)
        {
            Binding binding = _bindings.Find(b => b.Control == control);
            return binding != null && binding.Indeterminate && control.Text.Length == 0;
        }

        /// <summary>Controls to objects; an indeterminate control changes nothing.</summary>
        public void GetData()
        {
            foreach (Binding binding in _bindings)
            {
                if (IsIndeterminate(binding.Control))
                {
                    continue;
                }
                foreach (object target in binding.Targets)
                {
                    PropertyInfo property = PropertyOf(target, binding.Property);
                    property.SetValue(target, Convert.ChangeType(binding.Control.Text, property.PropertyType), null);
                }
            }
        }

        private static PropertyInfo PropertyOf(object target, string property)
        {
            return target.GetType().GetProperty(property);
        }
    }
}
