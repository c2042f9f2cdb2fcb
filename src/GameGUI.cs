/*
 * In-game HUD with three modes: playing with a minimap and pause button, a pause menu, and a
 * full-screen map. Start derives the time limit and the scaled rects and sets up the minimap
 * camera. OnGUI draws the current mode plus the countdown each frame. timeLose, timeIncrease and
 * notifyMapFound shift the timer or count map pieces and start short effects timed from Time.time.
 * Pausing sets Time.timeScale to 0, which also stops Time.time, so the countdown freezes while
 * paused but keeps running on the full map.
 */
using UnityEngine;

public enum PauseMode {Playing, Paused, ShowMap}


public class GameGUI : BasicGUIFunction
{
    /// <summary>
    /// Which time change effect is showing; Negative and Positive also force timer faces 2 and 0.
    /// </summary>
    public enum EffectTimeChangeState
    {
        Off = 0,
        Negative = 1,
        Positive = 2
    }

// Position Parameters
    public Rect timePosition = new Rect(0, 0, 100, 80);
    public Rect pauseButtonPosition = new Rect(0, 0, 100, 80);
    public Rect pauseDetailButtonPosition = new Rect(0, 0, 100, 160);

// Face Parameters
    public Texture2D[] timeFace;
    public Texture endTimeTexture;
    /// <summary>
    /// Seconds allowed for the level; 0 means no timer is drawn and no timeout is sent.
    /// </summary>
    private float timeLimit;
    /// <summary>
    /// Time.time that the countdown is measured from; moving it shifts the remaining time.
    /// </summary>
    public float timeStart;
    public GameObject gameScene;

    private PauseMode paused;
	
	private Rect timeFaceRect;
	private Rect timeTextRect;
	private Rect pauseMenuRect;
	
	//Effects
	public float effectTimeLoseDuration = 1.5f;
	public Color effectTimeLoseColor = Color.red;

    private ColliderChecker colliderChecker;

    private Rect miniMapArea;
	
	public GameObject MapInfoMini;
	public GameObject MapInfoFull;

    private float effectTimeLoseStart;
    private string effectTimeLoseString;
    public EffectTimeChangeState effectTimeLoseActive = EffectTimeChangeState.Off;
    private int mapFounds;	
	private float effectMapFoundStart;
	private bool effectMapActive;
	public float effectMapDuration = 1.5f;
	
	public Vector3 cameraViewFullMap = new Vector3(5,5,-3);
	
	public Vector2 miniMapOffset = Vector2.zero;
	public Texture2D miniMapCross;
	private Rect miniMapCameraArea;
    public Rect miniMapPosition = new Rect( 10, 30, 100, 100 );
    public float minimapZoom = 4;

    void Awake()
    {
        // Needs an object tagged Player that carries a ColliderChecker; OnGUI and the map methods
        // use the result without a null check.
        colliderChecker = (ColliderChecker) GameObject.FindGameObjectWithTag("Player").GetComponent("ColliderChecker");
    }
	
	protected override void Start()
	{
		base.Start();
		
		float ratio = Screen.height / 320f;

		// Positions are authored for a 320 px high screen: x, width and height are scaled by
		// Screen.height / 320, and y is measured up from the bottom edge.
		miniMapPosition = new Rect(miniMapPosition.x * ratio, Screen.height - miniMapPosition.y * ratio - miniMapPosition.height, miniMapPosition.width * ratio, miniMapPosition.height * ratio);
        if (GlobalVariable.mazeTime == 0) 
        {
			timeLimit = 0; // No time
		}         
        else if (GlobalVariable.mazeTime == 1) 
        {
            // e.g. mazeSizeIndex 2 gives 900 s with normal time and 700 s otherwise; quiz mode
            // multiplies that by 1.5, so 700 becomes 1050.
            timeLimit = 300 + GlobalVariable.mazeSizeIndex * 300;
		}
        else
        {
            timeLimit = 200 + GlobalVariable.mazeSizeIndex * 250;
        }
        if(GlobalVariable.quizMode == 1)
        {
            timeLimit *= 1.5f;
        }



        GlobalVariable.timeLimit = timeLimit;
			
		// Square timer face in the top right corner: 120 units at the reference width, scaled by
		// Screen.width / aspectedWidth.
		timeFaceRect = new Rect(
			Screen.width - 120 * Screen.width / GlobalVariable.aspectedWidth,
			0,
			120 * Screen.width / GlobalVariable.aspectedWidth,
			120 * Screen.width / GlobalVariable.aspectedWidth);
			
		timeTextRect = new Rect(
			Screen.width - timePosition.width * Screen.width / GlobalVariable.aspectedWidth,
			timePosition.y * Screen.width / GlobalVariable.aspectedWidth,
			timePosition.width * Screen.width / GlobalVariable.aspectedWidth,
			timePosition.height * Screen.width / GlobalVariable.aspectedWidth);
			
		// Pause menu box centred on screen and sized with the same scaling.
		pauseMenuRect = new Rect(
			Screen.width / 2 - pauseDetailButtonPosition.width / 2 * Screen.width / GlobalVariable.aspectedWidth,
			Screen.height / 2 - pauseDetailButtonPosition.height / 2 * Screen.width / GlobalVariable.aspectedWidth,
			pauseDetailButtonPosition.width * Screen.width / GlobalVariable.aspectedWidth,
			pauseDetailButtonPosition.height * Screen.width / GlobalVariable.aspectedWidth);
		
		timeStart = Time.time;
        GlobalVariable.levelTimeStart = timeStart;
		paused = PauseMode.Playing;
        // Resets a timeScale of 0 that a pause could have left behind.
        Time.timeScale = 1.0f;

		// Must run before activateMiniMap, which uses the map objects and the camera area set
		// here.
		setupMapInfoData();
		activateMiniMap();
		
    }

    public void timeLose(int timeLosed)
    {
        // Moving the start back makes the elapsed time larger; e.g. timeLose(10) with 100 s left
        // leaves 90 s. OnGUI picks up the string and state to show the effect.
        timeStart -= timeLosed;
        effectTimeLoseString = "-" + timeLosed.ToString();
        effectTimeLoseActive = EffectTimeChangeState.Negative;
        effectTimeLoseStart = Time.time;
    }

    public void timeIncrease(int timeGained)
    {
        // Moving the start forward adds remaining time, shown as a "+" effect.
        timeStart += timeGained;
        effectTimeLoseString = "+" + timeGained.ToString();
        effectTimeLoseActive = EffectTimeChangeState.Positive;
        effectTimeLoseStart = Time.time;
    }

    private void setupMapInfoData()
    {
        // Both scene objects are looked up by path and must exist, since later code uses them
        // directly.
        MapInfoFull = GameObject.Find("/MapView/DynamicMap/MapInfoFull");
        MapInfoMini = GameObject.Find("/MapView/MapInfoMini");
        // An inset of 3 px at the reference height that keeps the camera view inside the minimap
        // frame.
        float pix = Screen.height / 320.0f * 3;

        Rect miniMapInfoArea = MapInfoMini.guiText.GetScreenRect();
        Vector2 texturePos;
        texturePos = new Vector2(miniMapInfoArea.x, miniMapInfoArea.height);
        miniMapArea = new Rect( 
                texturePos.x,
                texturePos.y,
                miniMapPosition.width, 
                miniMapPosition.height ); 
        // Camera rects use normalized coordinates with the origin at the bottom left. The top-left
        // GUI position is therefore flipped with 1 - y / Screen.height and shrunk by pix on each
        // side.
        miniMapCameraArea = new Rect(
            (texturePos.x + pix) / Screen.width,
            1 - (texturePos.y + miniMapPosition.height - pix) / Screen.height,
            (miniMapPosition.width - pix*2 )/ Screen.width,
            (miniMapPosition.height - pix*2 )/ Screen.height);
        mapFounds = 0;
        effectMapFoundStart = 0.0f;
        effectMapActive = false;
        setMapInfoString();

    }

    private void setMapInfoString()
    {
        string newString = mapFounds.ToString() + " map pieces of " + GlobalVariable.mapPartNumberOfPieces.ToString();
        MapInfoMini.guiText.text = newString;
        // The same text goes to the minimap label and the full map text mesh.
        MapInfoFull.GetComponent<TextMesh>().text = newString;
    }

    public int notifyMapFound()
    {
        print("Map Found");
        mapFounds ++;
        setMapInfoString();
        // Restarts the blink on the minimap label, which drawMiniMap animates.
        effectMapFoundStart = Time.time;
        effectMapActive = true;
        return mapFounds;
    }
	
	void OnGUI ()
    {
		
		GUI.depth = 1;
		GUI.skin = selectedSkin;
		
		GUI.skin = selectedSkinSmall;
		GUI.skin = selectedSkin;
		
		
		if (paused == PauseMode.Playing)
		{
			GUI.skin = null;
			GUI.skin = selectedSkin;
			drawMiniMap();
            GUI.skin = selectedSkin;
			// The pause button is hidden unless the player status is Playing.
			if (colliderChecker.status == ColliderChecker.GameStatus.Playing &&
			    GUI.Button(new Rect(Screen.width - pauseButtonPosition.width,Screen.height - pauseButtonPosition.height,pauseButtonPosition.width,pauseButtonPosition.height), "PAUSE"))
			{
				// Called directly to enter the paused mode.
				OnApplicationPause();
			}
			
		}
		else if (paused == PauseMode.Paused) 
        {
			
            GUI.skin = selectedSkinBig;
			// A full-screen empty box dims the game behind the menu.
			GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty);
            GUILayout.BeginArea(pauseMenuRect);
            GUILayout.BeginVertical();
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            
            if (GUILayout.Button("Continue", GUILayout.ExpandWidth(false)))
            {
				// Turns back on the map camera that OnApplicationPause switched off.
				colliderChecker.dynamicMapCamera.active = true;
                paused = PauseMode.Playing;
                Time.timeScale = 1.0f;
            }

            GUILayout.FlexibleSpace();

            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            
            
            if (SoundEffectsManager.GUILayout_Button("Audio:" + BackgroundMusicManager.getCurrentAudioMode(), GUILayout.ExpandWidth(false))) 
            {
                BackgroundMusicManager.SwitchAudioMode();
            }
            
            
            GUILayout.FlexibleSpace();
            
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();

            if (GUILayout.Button("Exit", GUILayout.ExpandWidth(false)) )
            {
                // timeScale stayed at 0 during the pause, so it is restored before the scene is
                // left.
                Time.timeScale = 1.0f;
				
                CameraFade.GetInstance().FadeOut("MainMenu");
            }


            GUILayout.FlexibleSpace();

            GUILayout.EndHorizontal();
            GUILayout.EndVertical();
            GUILayout.EndArea();
		}
		else
		{
			// In full map mode the map camera draws in a centred square Screen.height wide, and
			// these two boxes cover the strips beside it. At 960x640 the left box is 161 wide and
			// the right one starts at 799.
			GUI.Box(
				new Rect(
					0,
					0,
					((Screen.width - Screen.height) / 2 + 1),
					Screen.height ),string.Empty);
			GUI.Box(
				new Rect(
					((Screen.width - Screen.height) / 2 - 1 + Screen.height),
					0,
					Screen.width + 2,
					Screen.height ),string.Empty);
			
			// An invisible full-screen button, so a tap anywhere closes the map and restores the
			// minimap.
			GUI.skin = emptySkin;
            GUI.contentColor = Color.white;
			
			if(GUI.Button(new Rect(0,0,Screen.width,Screen.height),string.Empty)){
			
				paused = PauseMode.Playing;
                Time.timeScale = 1.0f;
				activateMiniMap();
			}
			
		}
        
		//Time
		GUI.skin = selectedSkinSmall;
        if (timeLimit > 0.0f) 
        {
			
			// Fraction of the limit used up; e.g. 200 s of 300 gives 0.67 and face 1, while
			// anything above 0.8 gives face 2.
			float ratioTimeSize = (Time.time - timeStart)/ timeLimit;
			
			int faceIndex = 0;
			if(ratioTimeSize > 0.8f){
				faceIndex = 2;
			}
			else if(ratioTimeSize > 0.6f){
				faceIndex = 1;
			}
			
			// A running time effect overrides the face: a loss forces face 2 and a gain face 0.
			if(effectTimeLoseActive == EffectTimeChangeState.Negative){
				faceIndex = 2;
			}
			if(effectTimeLoseActive == EffectTimeChangeState.Positive){
				faceIndex = 0;
			}
			
			GUI.DrawTexture(timeFaceRect, timeFace[faceIndex]);
			
			// Remaining time; once it drops below zero, FormatTime shows zeros.
			GUI.Label(
				timeTextRect, 
				FormatTime(timeLimit - (Time.time - timeStart)));
			
			if(effectTimeLoseActive != EffectTimeChangeState.Off){
				float ellapsed = (Time.time - effectTimeLoseStart);
				// ratio falls from 1 to 0 over effectTimeLoseDuration and sets both alpha and y,
				// so the text fades while sliding up from the timer text toward the top. e.g. 0.75
				// s into 1.5 s gives half alpha, halfway up.
				float ratio = 1.0f - ellapsed / effectTimeLoseDuration;
				ratio = Mathf.Clamp01(ratio);
				float movementLeft = timeTextRect.y * ratio;
				GUI.color = new Color(effectTimeLoseColor.r, effectTimeLoseColor.g, effectTimeLoseColor.b, ratio);
				GUI.skin = selectedSkinBig;
				GUIContent timeMessage = new GUIContent(effectTimeLoseString);
				Vector2 sizeEffectMessage = GUI.skin.label.CalcSize(timeMessage);
				GUI.Label(new Rect( 
					timeFaceRect.x, 
					movementLeft, 
					sizeEffectMessage.x, 
					sizeEffectMessage.y), timeMessage);
				// Restores GUI.color so later drawing is not tinted.
				GUI.color = Color.white;
				if(ratio == 0){
					effectTimeLoseActive = EffectTimeChangeState.Off;
				}
			}
			
            // Sent on every OnGUI pass while the remaining time is zero or less.
            if ((timeLimit - (Time.time - timeStart)) <= 0.0f)
            {
                GameObject.FindGameObjectWithTag("Player").SendMessage("TimeOut");
            }
        }
    }

    void OnApplicationPause() 
    {
        // Leaving the full map first puts the camera back into the minimap rect.
        if (paused == PauseMode.ShowMap) {
            activateMiniMap();
        }
	    paused = PauseMode.Paused;
		if( colliderChecker!= null && colliderChecker.dynamicMapCamera!=null)
			colliderChecker.dynamicMapCamera.active = false;
        // This also stops Time.time, which freezes the countdown until Continue.
        Time.timeScale = 0.0f;
    }

	void drawMiniMap()
	{
        GUI.depth = 3;
		// Sets ColliderChecker's camera target from the player's x and z, each offset by 2.5 and
		// scaled by mapViewDimensionRatio.
		colliderChecker.targetMiniCameraPosition = new Vector3(
			(colliderChecker.transform.position.x + 2.5f) * colliderChecker.mapViewDimensionRatio,
			(colliderChecker.transform.position.z + 2.5f) *  colliderChecker.mapViewDimensionRatio,
			0);

        GUI.DrawTexture(miniMapArea, colliderChecker.overMiniMap);
        GUI.skin = emptySkin;
        // The minimap texture doubles as an invisible button that opens the full map, with time
        // left running.
        if (GUI.Button(miniMapArea, string.Empty))
        {

            paused = PauseMode.ShowMap;
            Time.timeScale = 1.0f;
            activateBigMap();
        }
        GUI.skin = selectedSkinSmall;
        
		if(effectMapActive ){
			// Alpha follows a cosine over 30 radians across effectMapDuration, about five swings.
			// It is reset to white once the duration has passed.
			float ratio = Mathf.Cos(30.0f * (Time.time - effectMapFoundStart) / effectMapDuration);
			MapInfoMini.guiText.material.color = new Color( 1, 1, 1, ratio );
			if( Time.time - effectMapFoundStart > effectMapDuration ){
				effectMapActive = false;
				MapInfoMini.guiText.material.color =  Color.white;
			}
		}
		else
		{
				MapInfoMini.guiText.material.color =  Color.white;
		}
        GUI.color = Color.white;
    }

	void activateBigMap(){
		MapInfoMini.active = false;
		MapInfoFull.active = true;

		Rect fullMapArea = new Rect(((Screen.width - Screen.height) / 2), 0, Screen.height, Screen.height);
		
		// Larger mazes move the camera along local z by the difference between this size's
		// reference value and the first one.
		Vector3 fullMapPosition = cameraViewFullMap + Vector3.forward * (colliderChecker.miniMapReferenceSize[GlobalVariable.mazeSizeIndex] - colliderChecker.miniMapReferenceSize[0]);
		colliderChecker.dynamicMapCamera.transform.localPosition = fullMapPosition;
		
        colliderChecker.targetMiniCameraPosition = fullMapPosition;
		// The viewport matches fullMapArea; e.g. 960x640 gives x 160/960 ≈ 0.167, width 640/960 ≈
		// 0.667 and full height.
		colliderChecker.dynamicMapCamera.camera.rect = new Rect(
				fullMapArea.x / Screen.width, 
				0, 
				(float)Screen.height/ Screen.width, 
				1);
		
	}
	
	void activateMiniMap(){
		MapInfoMini.active = true;
		MapInfoFull.active = false;


        // The camera position and its target are both set to the same point over the player.
        colliderChecker.dynamicMapCamera.transform.localPosition = new Vector3(
            (colliderChecker.transform.position.x + 2.5f) * colliderChecker.mapViewDimensionRatio,
            (colliderChecker.transform.position.z + 2.5f) * colliderChecker.mapViewDimensionRatio,
            0);

        colliderChecker.targetMiniCameraPosition = new Vector3(
            (colliderChecker.transform.position.x + 2.5f) * colliderChecker.mapViewDimensionRatio,
            (colliderChecker.transform.position.z + 2.5f) * colliderChecker.mapViewDimensionRatio,
            0);

        // Uses the viewport computed in setupMapInfoData.
        colliderChecker.dynamicMapCamera.camera.rect = miniMapCameraArea;
    }

}
