/*
 * Settings are read and written through the module's EmulatorModule entry; the page keeps no
 * values of its own. A PropertyGrid asks the page for its properties through
 * ICustomTypeDescriptor. GetProperties then builds a new SettingDescriptor for each index of
 * sSettinsNames. Each descriptor holds only the page and its index, so reads and writes go
 * straight to mInfo.rSettings. A write is followed by mEmuMgr.RefreshSettings.
 */
namespace Marmelade.Core
{
	using System;
	using System.ComponentModel;

	/// <summary>
	/// Settings page of an external module: one text property per setting its descriptor names, so
	/// a PropertyGrid shows them. A changed value is kept in the descriptor and, while the module
	/// is loaded, given to it again.
	/// </summary>
	public class ModuleSettingPage : SettingPage, ICustomTypeDescriptor
	{
		EmulatorModule mInfo;
		ModuleEmulatorMgr mEmuMgr;

		public ModuleSettingPage(EmulatorModule _Info, ModuleEmulatorMgr _EmuMgr)
			: base(_Info.sEmulator)
		{
			mInfo = _Info;
			mEmuMgr = _EmuMgr;
		}

		#region Setting property

		class SettingDescriptor : PropertyDescriptor
		{
			ModuleSettingPage mPage;
			int miIndex;

			/// <summary>
			/// The property's name is the setting's name, and its category is the page's Name, so a
			/// module's settings group together in the grid.
			/// </summary>
			public SettingDescriptor(ModuleSettingPage _Page, int _iIndex)
				: base(_Page.mInfo.sSettinsNames[_iIndex], new Attribute[] { new CategoryAttribute(_Page.Name) })
			{
				mPage = _Page;
				miIndex = _iIndex;
			}

			public override Type ComponentType { get { return typeof(ModuleSettingPage); } }
			public override bool IsReadOnly { get { return false; } }
			public override Type PropertyType { get { return typeof(string); } }
			public override bool CanResetValue(object _Component) { return true; }
			public override bool ShouldSerializeValue(object _Component) { return false; }

			/// <summary>
			/// An empty value leaves the setting to the module's default.
			/// </summary>
			public override void ResetValue(object _Component)
			{
				SetValue(_Component, "");
			}

			/// <summary>
			/// A setting without a value in the descriptor reads as empty.
			/// </summary>
			public override object GetValue(object _Component)
			{
				object[] rSettings = mPage.mInfo.rSettings;
				// rSettings may be null or shorter than the name list, and an index past its end
				// reads as "". A null entry also reads as "", because Convert.ToString gives an
				// empty string for null.
				return (rSettings != null && miIndex < rSettings.Length) ? Convert.ToString(rSettings[miIndex]) : "";
			}

			public override void SetValue(object _Component, object _Value)
			{
				EmulatorModule rInfo = mPage.mInfo;
				// Grows rSettings to one slot per name and keeps the values already there. For
				// example, with 2 values and 4 names, a new array of 4 gets the first 2 values
				// copied and nulls in the other 2, and then miIndex is written.
				if (rInfo.rSettings == null || rInfo.rSettings.Length < rInfo.sSettinsNames.Length)
				{
					object[] rSettings = new object[rInfo.sSettinsNames.Length];
					if (rInfo.rSettings != null)
						Array.Copy(rInfo.rSettings, rSettings, rInfo.rSettings.Length);
					rInfo.rSettings = rSettings;
				}
				rInfo.rSettings[miIndex] = _Value;
				// Every single edit, including a reset to "", calls RefreshSettings once.
				mPage.mEmuMgr.RefreshSettings();
			}
		}

		#endregion

		#region ICustomTypeDescriptor

		/// <summary>
		/// The attribute filter is ignored. Each call gives fresh descriptors in name order.
		/// </summary>
		public PropertyDescriptorCollection GetProperties(Attribute[] _Attributes)
		{
			PropertyDescriptor[] aProperties = new PropertyDescriptor[mInfo.sSettinsNames.Length];
			for (int i = 0; i < aProperties.Length; ++i)
				aProperties[i] = new SettingDescriptor(this, i);
			return new PropertyDescriptorCollection(aProperties);
		}

		public PropertyDescriptorCollection GetProperties() { return GetProperties(null); }
		public AttributeCollection GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
		public string GetClassName() { return TypeDescriptor.GetClassName(this, true); }
		public string GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
		public TypeConverter GetConverter() { return TypeDescriptor.GetConverter(this, true); }
		public EventDescriptor GetDefaultEvent() { return TypeDescriptor.GetDefaultEvent(this, true); }
		public PropertyDescriptor GetDefaultProperty() { return null; }
		public object GetEditor(Type _EditorBaseType) { return TypeDescriptor.GetEditor(this, _EditorBaseType, true); }
		public EventDescriptorCollection GetEvents() { return TypeDescriptor.GetEvents(this, true); }
		public EventDescriptorCollection GetEvents(Attribute[] _Attributes) { return TypeDescriptor.GetEvents(this, _Attributes, true); }
		/// <summary>
		/// The grid passes this page as the component. The descriptors ignore that argument and
		/// reach the page through mPage.
		/// </summary>
		public object GetPropertyOwner(PropertyDescriptor _Property) { return this; }

		#endregion
	}
}
