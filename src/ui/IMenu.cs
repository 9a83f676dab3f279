using UnityEngine;

namespace lanvarex.ui
{
	/// <summary>
	/// IMenu defines the interface for each menu class in the system.  This is public to keep 
	/// consistant with the defined enumerations for MenuId's and such.
	/// </summary>
	public interface IMenu 
	{
	    /// <summary>
	    /// button is the clicked object, passed alongside its id for state changes on that object.
	    /// </summary>
	    void OnButtonClick(MenuButtonId buttonId, GameObject button);
		/// <summary>
		/// Generic so each menu receives typed payloads, selected by the value's UIValueType.
		/// </summary>
		void UpdateUIValue<T>(UIValue<T> uiValue);
		void Show();
		void Hide();
	}
}
