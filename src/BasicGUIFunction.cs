/*
 * Shared base for scene GUIs that draws corner navigation buttons and formats countdown times.
 * backMenu and forwardMenu each draw an arrow icon and a text button at one screen edge, with icon
 * and text colour chosen by colorStyle. A press on either plays sound effect 0 and is reported to
 * the caller, which runs them from OnGUI each frame. FormatTime turns seconds into a minutes,
 * seconds and hundredths string.
 */
using UnityEngine;


public class BasicGUIFunction : MultiResolutionGUI {
    public Texture2D blackForward;
    public Texture2D whiteForward;
    public Texture2D blackBlack;
    public Texture2D whiteBlack;

    public enum ColorStyle
    {
        White = 0,
        Black = 1
    }
	
	/// <summary>
	/// Chooses between the black and white texture pairs and the matching button text colour.
	/// </summary>
	public ColorStyle colorStyle;
    public string[] sizeStrings = new string[]{"small","medium","large"};
    public string[] difficultyStrings = new string[]{"easy","normal","hard"};
    public string[] timeStrings = new string[]{"no","normal","hard"};
    public string[] quizStrings = new string[]{"No","Yes"};
	
	protected override void Start()
	{
		base.Start();
	}

    public bool backMenu(string name, bool upper, GUISkin skin)
    {
        GUI.skin = skin;
        Texture2D back = null;
        if(colorStyle == ColorStyle.Black)
        {
            back = blackBlack;
            // Writes into the passed skin itself, so the colour stays on that skin for later
            // buttons drawn with it.
            skin.button.normal.textColor = Color.black;
        }
        else
        {
            back = whiteBlack;
            skin.button.normal.textColor = Color.white;
        }

        Vector2 textSize = skin.button.CalcSize(new GUIContent(name));
        // The icon is scaled to 60% of the text height and keeps the texture's aspect; e.g. a
        // 64x32 texture beside 40 px high text gives 48x24.
        Vector2 picSize = new Vector2(back.width * (textSize.y / back.height) * 0.6f, textSize.y * 0.6f);

        // The icon sits 8 px down on a 320 px high reference screen, e.g. 16 px at 640. With upper
        // false, both buttons shift so the text button touches the bottom edge.
        float yPosition = 8 * Screen.height / 320f;
        float yOffset = 0;
        if( ! upper )
        {
            yOffset = Screen.height - textSize.y;
            yPosition += yOffset;
        }

        bool wasPressed = false;
        // Both buttons are drawn on every call, and a press on either one yields true.
        if( GUI.Button( new Rect(10.0f, yPosition, picSize.x,picSize.y), back) )
        {
            wasPressed = true;
        }

        if( GUI.Button( new Rect(5.0f + picSize.x, yOffset, textSize.x, textSize.y), name) )
        {
            wasPressed = true;
        }

        if (wasPressed)
        {
            SoundEffectsManager.PlaySoundEffect(0);
        }
        return wasPressed;
    }

    protected bool forwardMenu(string name, bool upper, GUISkin skin)
    {
        GUI.skin = skin;
        Texture2D forward = null;
        if(colorStyle == ColorStyle.Black)
        {
            forward = blackForward;
            skin.button.normal.textColor = Color.black;
        }
        else
        {
            forward = whiteForward;
            skin.button.normal.textColor = Color.white;
        }
        
        Vector2 textSize = skin.button.CalcSize(new GUIContent(name));
        Vector2 picSize = new Vector2(forward.width * (textSize.y / forward.height) * 0.6f, textSize.y * 0.6f);

        float yPosition = 8 * Screen.height / 320f;
        float yOffset = 0;
        if( ! upper )
        {
            yOffset = Screen.height - textSize.y;
            yPosition += yOffset;
        }

        bool wasPressed = false;
        // Mirrors backMenu at the right edge: the icon is 10 px in from the edge and the text
        // button sits to its left.
        if( GUI.Button( new Rect(Screen.width - 10.0f - picSize.x, yPosition, picSize.x,picSize.y), forward) )
        {
            wasPressed = true;
        }

        if( GUI.Button( new Rect(Screen.width - 10.0f - picSize.x - textSize.x, yOffset, textSize.x, textSize.y), name) )
        {
            wasPressed = true;
        }

        if (wasPressed)
        {
            SoundEffectsManager.PlaySoundEffect(0);
        }
        return wasPressed;
    }

    protected string FormatTime(float time)
        {
            // e.g. 125.37 gives minutes 2, seconds 5 and fraction 12537 % 100 = 37, so "02:05:37";
            // the last field is hundredths. Negative input shows zeros.
            if (time < 0) return "00:00:00";

            int intTime = (int)time;
            int minutes = intTime / 60;
            int seconds = intTime % 60;
            int fraction = (int)(time * 100);
            fraction = fraction % 100;
            string timeString = minutes.ToString("00") + ":";
            
            timeString += seconds.ToString("00");
            
            timeString +=  ":" + fraction.ToString("00");
            return timeString;
        }
}
