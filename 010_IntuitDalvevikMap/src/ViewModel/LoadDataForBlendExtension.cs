/*
 * Markup extension that works only inside a designer: it creates an instance of Type with its
 * parameterless constructor and returns either that instance or the value of its property named by
 * Property.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Windows.Markup;

namespace Intuit.Dalvevik.Map.ViewModel {
  /// <summary>
  /// Extension class that can be used withing WPF XAML, to inject data into designer in Visual Studio.
  /// </summary>
  public class LoadDataForBlendExtension : MarkupExtension {
    public LoadDataForBlendExtension() {    
    }

    public override object ProvideValue(IServiceProvider serviceProvider) {
      if ((bool)DependencyPropertyDescriptor.FromProperty(DesignerProperties.IsInDesignModeProperty, typeof(DependencyObject)).Metadata.DefaultValue) {
        try {
          object instance = Activator.CreateInstance(Type);
          if (Property == null) {
            return instance;
          } else {
            return Type.GetProperty(Property).GetValue(instance, null);
          }
        } catch {
          // Any failure in the constructor or in reflection, such as a missing property, yields
          // UnsetValue, the same as at runtime.
          return DependencyProperty.UnsetValue;
        }
      }
      return DependencyProperty.UnsetValue;
    }

    public Type Type {
      get;
      set;
    }

    public string Property {
      get;
      set;
    }    
  }
}
