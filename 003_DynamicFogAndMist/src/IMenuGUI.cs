/*
 * Contract for a named menu told of opening, closing and button clicks.
 */
using System;

public interface IMenuGUI
{
	void OnGUIOpened();

	void OnGUIClosed();

	void OnButtonClicked(Int32 par1);

	string GetName();
}
