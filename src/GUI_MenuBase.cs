/*
 * Base for submenus held by Gui_MainMenu: it keeps the owner for slide requests, lets subclasses
 * fill menuElements, and routes drawing to the active or inactive variant.
 */
using UnityEngine;

public class GUI_MenuBase
{
	protected Gui_MainMenu mainMenu;
	protected string[] menuElements;
	
	public GUI_MenuBase(Gui_MainMenu _m)
	{
		mainMenu = _m;
		// This virtual call runs the subclass override before the subclass constructor body.
		initMenuElements();
	}
	
	protected virtual void initMenuElements()
	{
		
	}
	
	// Must be overridden
	public virtual int numberOfRows()
	{
		return -1;
	}
	
	public virtual void renderMenuInactive()
	{
		
	}
	
	public virtual void renderMenuActive()
	{
		
	}
	
	public void renderMenu(bool active)
	{
		if (active) 
		{
			renderMenuActive();
		}
		else 
		{
			renderMenuInactive();
		}
	}
	
	public void setNextMenu(Gui_MainMenu.MenuKind kind)
	{
		mainMenu.setNextMenu(kind);
	}
}
