using System;
using System.Collections.Generic;
using System.Linq;

namespace W3Launcher
{
	public class Option
	{
		public delegate void OptionValueChangedHandler(Option option);
		public event OptionValueChangedHandler OptionValueChanged;

		public String Name { get; set; }
		public List<String> Values { get; set; }

		public int CurrentIndex { get; private set; }

		private Option()
		{
			CurrentIndex = 0;
			Values = new List<string>();
		}

		public Boolean IsHandled()
		{
			return OptionValueChanged != null;
		}

		public void Release()
		{
			OptionValueChanged = null;
		}

		/// <summary>
		/// Selects the next option value for display.
		/// </summary>
		public void NextOptionValue()
		{
			// Wraps to 0 after the last value; with an empty Values list the modulo divides by
			// zero and throws.
			CurrentIndex = (++CurrentIndex) % Values.Count;
			if (OptionValueChanged != null)
				OptionValueChanged(this);
		}

		/// <summary>
		/// Selects the previous option value for display.
		/// </summary>
		public void PreviousOptionValue()
		{
			// Wraps to the last value; with an empty list CurrentIndex becomes -1, which
			// GetCurrentValue returns as an empty string.
			if (--CurrentIndex < 0)
				CurrentIndex = Values.Count - 1;
			if (OptionValueChanged != null)
				OptionValueChanged(this);
		}

		/// <summary>
		/// Gets the currently selected option value.
		/// </summary>
		/// <returns>The currently selected option value.</returns>
		public String GetCurrentValue()
		{
			// Guards the index because CreateIntegralOption and CreateEnumOption set it without a
			// range check.
			if (CurrentIndex < 0 || CurrentIndex >= Values.Count)
				return "";
			return Values[CurrentIndex];
		}

		/// <summary>
		/// Returns if this option value is true.
		/// </summary>
		/// <returns>True if this option value is true.</returns>
		public Boolean ToBoolean()
		{
			// Any index other than 0 counts as true, so with Off/On lists index 1 is On.
			return CurrentIndex != 0;
		}

		/// <summary>
		/// Creates a new boolean option where the values displayed are "Off" and "On".
		/// </summary>
		/// <param name="name">The name of the boolean option.</param>
		/// <param name="initialValue">The initial value of the boolean option.</param>
		/// <returns>A new boolean option.</returns>
		public static Option CreateBooleanOption(String name, Boolean initialValue)
		{
			var option = CreateFromList(name, new string[] { W3Launcher.Properties.Resources.Off, W3Launcher.Properties.Resources.On });
			option.CurrentIndex = initialValue ? 1 : 0;
			return option;
		}

		/// <summary>
		/// Creates a new enum option where the values displayed are names of each value in the enum given.
		/// </summary>
		/// <param name="name">The name of the enumeration option.</param>
		/// <param name="initialEnum">The enum to derive the enum option name values from.</param>
		/// <returns>A new enum option.</returns>
		public static Option CreateEnumOption(String name, Enum initialEnum)
		{
			var names = Enum.GetNames(initialEnum.GetType());
			var option = CreateFromList(name, names);
			// GetValues lists the values in the same order as GetNames, so the value's position
			// there is its name's index, whatever the numbers or the underlying type.
			option.CurrentIndex = Array.IndexOf(Enum.GetValues(initialEnum.GetType()), initialEnum);
			return option;
		}

		/// <summary>
		/// Creates a new integral option where the values displayed are described by the initialIndex.
		/// </summary>
		/// <param name="name">The name of the integral option.</param>
		/// <param name="initialIndex">Initial index value for the initial value of the integral.</param>
		/// <param name="values">The display values of the option.</param>
		/// <returns>A new integral option.</returns>
		static public Option CreateIntegralOption(String name, int initialIndex, params string[] values)
		{
			var option = CreateFromList(name, values);
			// initialIndex is stored unchecked; an out-of-range index shows as empty until Next or
			// Previous wraps it back into range.
			option.CurrentIndex = initialIndex;
			return option;
		}

		/// <summary>
		/// Creates a new option value where the selectable values are derived from the string params given.
		/// </summary>
		/// <param name="name">The name of the option.</param>
		/// <param name="values">The display values of the option.</param>
		/// <returns>A new option.</returns>
		static Option CreateFromList(String name, params string[] values)
		{
			// Values is a copy of the array, so later changes to the caller's array do not affect
			// the option.
			return new Option { Name = name, Values = values.ToList() };
		}
	}
}
