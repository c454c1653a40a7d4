using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using Norvator.Common.Data;

namespace Norvator.BC2configurator.UI
{
	/// <summary>
	/// Lets a PropertyGrid show only the properties an object stores as XML attributes, i.e. its
	/// saved settings, and a pump's valves (edited in the grid's collection editor); a pump's live
	/// state and the collection's lists stay out of the grid. Edits go straight to the wrapped object.
	/// </summary>
	/// <remarks>
	/// The view stays the owner of its properties: Mono's grid puts a property's owner in place of
	/// the selected object, and the wrapped object would then show all its properties.
	/// </remarks>
	internal class StoredSettingsView : CustomTypeDescriptor
	{
		private readonly object instance;

		internal StoredSettingsView(object instance)
			: base(TypeDescriptor.GetProvider(instance).GetTypeDescriptor(instance))
		{
			this.instance = instance;
		}

		public override object GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}

		public override PropertyDescriptorCollection GetProperties()
		{
			return GetProperties(null);
		}

		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			return new PropertyDescriptorCollection(base.GetProperties(attributes)
				.Cast<PropertyDescriptor>()
				.Where(x => x.Attributes[typeof(XmlAttributeAttribute)] != null || x.PropertyType == typeof(List<Valve>))
				.Select(x => new StoredSetting(x, instance))
				.ToArray());
		}

		/// <summary>
		/// One property of the wrapped object, read and written on that object whatever component
		/// the grid passes.
		/// </summary>
		private class StoredSetting : PropertyDescriptor
		{
			private readonly PropertyDescriptor property;
			private readonly object instance;

			internal StoredSetting(PropertyDescriptor property, object instance)
				: base(property)
			{
				this.property = property;
				this.instance = instance;
			}

			public override Type ComponentType
			{
				get { return typeof(StoredSettingsView); }
			}

			public override bool IsReadOnly
			{
				get { return property.IsReadOnly; }
			}

			public override Type PropertyType
			{
				get { return property.PropertyType; }
			}

			public override TypeConverter Converter
			{
				get { return property.Converter; }
			}

			public override bool CanResetValue(object component)
			{
				return property.CanResetValue(instance);
			}

			public override object GetValue(object component)
			{
				return property.GetValue(instance);
			}

			public override void ResetValue(object component)
			{
				property.ResetValue(instance);
			}

			public override void SetValue(object component, object value)
			{
				property.SetValue(instance, value);
			}

			public override bool ShouldSerializeValue(object component)
			{
				return property.ShouldSerializeValue(instance);
			}
		}
	}
}
