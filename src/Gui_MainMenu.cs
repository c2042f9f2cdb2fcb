/*
 * Main menu scene GUI that slides submenus in from the left. Update moves currentPosition through
 * MovingIn, Display and MovingOut. setNextMenu, called by submenus, starts MovingOut, and the next
 * menu is swapped in only when that slide ends. OnGUI draws the current submenu in a group at that
 * position, with its buttons live only in Display.
 */
using UnityEngine;


public class Gui_MainMenu : BasicGUIFunction {
    public enum GuiState
    {
        MovingOut = 0,
        MovingIn = 1,
        Display = 2
    }

    public enum MenuKind
    {
        MainMenu = 0,
        OptionMenu = 1,
        RecordMenu = 2
    }
	
    public int menuHeight = 300;
    public Vector2 menuBorder = new Vector2(10,10);
	public float EffectMovingTime = 0.5f;
	public GUI_MenuBase[] menus;
	
	private float startMovingTime;
    public float currentPosition;
	public GuiState guiState;
    public MenuKind menuKind = MenuKind.MainMenu;
    public MenuKind nextMenuKind = MenuKind.MainMenu;

    public float FinalTargetPosition = 0.05f;
    private float ratio;

	protected override void Start()
	{
		base.Start();
		guiState = GuiState.MovingIn;
		menuKind = MenuKind.MainMenu;
		startMovingTime = Time.time;
		// A fraction of the screen width; the menu starts off screen to the left.
		currentPosition = -0.5f;
		
		// Array order must match the MenuKind values, since display indexes the array with
		// (int)kind.
		menus = new GUI_MenuBase[3];
		menus[0] = new GUI_MainMenu_Root( this );
        menus[1] = new GUI_MainMenu_Options( this );
		menus[2] = new GUI_MainMenu_Records( this );
	}

    void Update()
    {
        if( guiState == GuiState.MovingIn )
        {
            ratio = Mathf.Clamp01((Time.time-startMovingTime)/EffectMovingTime);
            // e.g. with EffectMovingTime 0.5 and FinalTargetPosition 0.05, after 0.25 s ratio is
            // 0.5 and the position is -0.225 of the screen width.
            currentPosition = Mathf.Lerp(-0.5f, FinalTargetPosition, ratio);
            // Clamp01 lets ratio reach exactly 1, so this test ends the slide.
            if( ratio == 1.0f ){
                guiState = GuiState.Display;
            }
        }
        
        if( guiState == GuiState.MovingOut )
        {
            ratio = Mathf.Clamp01((Time.time-startMovingTime)/EffectMovingTime);
            currentPosition = Mathf.Lerp(FinalTargetPosition, -1.0f, ratio  );
            if( ratio == 1.0f ){
                startMovingTime = Time.time;
                ratio = 0.0f;
                guiState = GuiState.MovingIn;
                // The visible menu changes only here, after the old one has left the screen.
                menuKind = nextMenuKind;
            }
        }
    }
	
	public void setNextMenu(Gui_MainMenu.MenuKind kind)
    {
		// Works from any state, so a press during a slide starts a fresh slide out from
		// FinalTargetPosition.
		startMovingTime = Time.time;
		guiState = GuiState.MovingOut;
		nextMenuKind = kind;

    }

	
    void OnGUI()
    {
        GUI.skin = selectedSkin;
		// These settings change the shared skin object itself.
		GUI.skin.button.normal.textColor = Color.white;
		GUI.skin.button.alignment = TextAnchor.MiddleLeft;
		GUI.skin.label.alignment = TextAnchor.MiddleLeft;
		display(menuKind);
    }

	
    void display(MenuKind kind)
    {
        // The width of 27 M characters fixes the group width for every submenu.
        GUIContent widthSample = new GUIContent("MMMMMMMMMMMMMMMMMMMMMMMMMMM");
        Vector2 size = GUI.skin.label.CalcSize(widthSample);
        float menuLength = size.x;
        int numberOfRows = menus[ (int)kind ].numberOfRows();
        // Height follows the submenu's row count, and the group is centred vertically.
        float menuHeight = (GUI.skin.label.lineHeight + GUI.skin.label.margin.vertical) * numberOfRows;
        
        GUI.BeginGroup (
            new Rect (
            currentPosition * Screen.width,
            (Screen.height-menuHeight)/2.0f,
            menuLength,
            menuHeight
            )
            );
        GUILayout.BeginVertical();
		
		menus[ (int)kind ].renderMenu(guiState == GuiState.Display);
        
        GUILayout.EndVertical();
        GUI.EndGroup();
		
		// Submenus get a back button whose alpha follows the slide ratio, fading in and out with
		// the menu.
		if (kind != MenuKind.MainMenu) 
		{
			if ( guiState == GuiState.MovingIn )
			{
				GUI.color = new Color( 1, 1, 1, ratio );
			}
			
			if (guiState == GuiState.MovingOut )
			{
				GUI.color = new Color( 1, 1, 1, (1 - ratio) );
			}
			if(backMenu("Menu", true, GUI.skin))
                {
					setNextMenu(MenuKind.MainMenu);
				}
		}
    }
}
