/*
 * Runs the player's side of a generated maze level. Trigger entries handle traps, collectables,
 * sand, oil and the exit door. Each death plays its own effect, then a grid scroll or fade covers
 * the screen while the player respawns on the last trap-free cell. Update switches on status:
 * Playing refreshes occlusion groups, the minimap and the last valid cell; ManagingDeadAnimation
 * animates the death until StopDeadEffectAfter passes; GridScrollDown runs the scroll or fade,
 * which calls resetPlaying and then gives control back. OnGUI draws the overlay from the
 * ScrollDownPosition, blackFade and fallingPos values that Update advances.
 */
using UnityEngine;
using System.Collections.Generic;
public class ColliderChecker : MonoBehaviour {
	public Texture2D GridTexture;
	public Texture2D FadeTexture;
	public Texture2D OriginalPlayerTexture;
	public Texture2D FlamePlayerTexture;
	public GameObject HeadPlayerMesh;
	public GameObject BodyPlayerMesh;
	public GameObject ShadowPlayerMesh;
	/// <summary>
	/// Captured once in Awake. The door, grinder and blade deaths place the player at this height
	/// plus fallingPos, and resetPlaying restores it.
	/// </summary>
	private float playerOriginalYPosition;
	private float cameraOriginalYPosition;
	public AudioClip AudioDoorTrap;
	public AudioClip AudioWallTrap;
	public AudioClip AudioFlameTrap;
    public AudioClip AudioBladeTrap;
	public AudioClip AudioFinish;
	public AudioClip AudioTimeOut;
	public AudioClip AudioCatapultTrap;
	public AudioClip AudioGrinderTrap;
	public AudioClip AudioStep1;
	public AudioClip AudioStep2;
	public AudioClip AudioStep1_sand;
	public AudioClip AudioStep2_sand;
	/// <summary>
	/// Set and cleared by the Sand trigger enter and exit; the step events use it to pick the sand
	/// clips.
	/// </summary>
	bool onSand;
	public float ReloadGameTime = 1f;
	/// <summary>
	/// Awake sets this true only when the "violenceMode" preference is 0; with the default of 1 it
	/// is false. It gates the blood planes, blood prefabs and meat pieces.
	/// </summary>
	private bool violence = true;
	/// <summary>
	/// reduceTime indexes this by mazeDifficultyIndex and increaseTime by mazeSizeIndex, so it
	/// needs an entry for every value either index takes.
	/// </summary>
	public int[] timeLoseForDeath={5,7,10};
	public enum FadeMode {Scroll,Fade};
	public FadeMode fadeMode;
	DotardPersonController controller;
	LevelCreateScript levelCreateScript;
	public enum GameStatus {Playing,ManagingDeadAnimation,GridScrollDown,Winning};
	/// <summary>
	/// Sub-states of GridScrollDown, used only in Fade mode. They advance GridDown, then
	/// FadeToBlack, then GridOut, or end in waitingLevelLoad when the death was a timeout.
	/// </summary>
	enum FadeStatus {GridDown,FadeToBlack,GridOut,waitingLevelLoad}
	public GameStatus status;
	/// <summary>
	/// Pixel offset from the screen top where OnGUI draws the grid overlay.
	/// </summary>
	float ScrollDownPosition;
	/// <summary>
	/// Time.time when the current status or fade sub-state began; every phase timer measures from
	/// it.
	/// </summary>
	float TimeAtStateChange;
	/// <summary>
	/// How long the death effect plays before startScrollDown. OnTriggerEnter resets it to 0.5 on
	/// each trigger and each trap branch overrides it.
	/// </summary>
	float StopDeadEffectAfter;
	GameObject cameraControl;
	enum DeadType{DoorTrap,WallTrap,FlameTrap,BladeTrap,Finish,TimeOut,CatapultTrap,GrinderTrap,GateTrap}
	DeadType deadType;
	public bool debugStopOnCollision = false;
	public Texture2D miniMapTexture;
	GameGUI gameGUI;
	/// <summary>
	/// A finish reached while this is still false reports the "nodead" progress for the current
	/// difficulty.
	/// </summary>
	bool killedAtLeastOnce=false;
	public int miniMapsize;
	public Texture2D miniMapBaseTexture,overMiniMap;
	public bool hasFindKey = true;
	/// <summary>
	/// Indexed by GlobalVariable.mazeSizeIndex; gives the map plane's local z, which icons also use
	/// as their depth.
	/// </summary>
	public float[] miniMapReferenceSize=new float[]{6,5.5f,3.8f};
	public float[] miniMapIconReferenceSize=new float[] {2.0f,0.8f,0.5f};
	/// <summary>
	/// Shuffled permutation of zone indices. The n-th map piece collected reveals zone
	/// miniMapIndexPartMix[n-1], so zones appear in random order with none repeated.
	/// </summary>
	int[] miniMapIndexPartMix;
	public GameObject dynamicMap;
	public GameObject dynamicMapCamera;
	public GameObject dynamicMapPlayerIcon;
	GameObject mapView;
	/// <summary>
	/// Last 3x3 minimap block drawn. The -500 start never matches a real block, so the first cell
	/// always draws one.
	/// </summary>
	int lastMapDrawedX=-500;
	int lastMapDrawedY=-500;
	public float mapViewDimensionRatio;
	float iconSize;
	/// <summary>
	/// Keys are bx*1000+by of blocks already painted, so each block is painted once; keys stay
	/// distinct while by is below 1000.
	/// </summary>
	Dictionary<int,bool> mapShowed = new Dictionary<int, bool>();
	/// <summary>
	/// Last camera cell seen by checkCustomOcclusion; the start values force a recompute on the
	/// first Playing frame.
	/// </summary>
	int lastOcclusionPositionX=-400;
	int lastOcclusionPositionY=-500;
	public GameObject cloudGUI;
	public Vector3 targetMiniCameraPosition=Vector3.zero;
	/// <summary>
	/// Set on every trigger entered while Playing, collectables included. The grinder, gate and
	/// meat code read it after the death it recorded.
	/// </summary>
	private Collider lastTrapColliding;
	private GameObject lastCatapultTrapKeyPlan;
	private GameObject lastGateTrap;
	public GUITexture keyIcon;
	public Texture2D TimeOutTexture;
	public float bladeAnimationVelocity = 3.0f;
	public string bladeAnimation = "run";
	public float bladeJumpVelocity = 5f;
	public float meatPieceEverySecond = 0.1f;
	public Vector3 meatVelocityFrom = new Vector3(-3.0f,2.0f,-0.5f);
	public Vector3 meatVelocityTo = new Vector3(3.0f,3.0f,0.5f);
	public float bladeDeathDuration = 2.0f;
	/// <summary>
	/// Local offsets of the blood planes placed on the two door children of a wall trap.
	/// </summary>
	private Vector3 WallTrapLeftPosition = new Vector3(0.5f,-0.42f,1.428f);
	private Vector3 WallTrapRightPosition = new Vector3(0.5f,-0.42f,0.57f);
	
	/// <summary>
	/// Last cell, in the +1.5 truncated grid used by Update, that held no trap. resetPlaying
	/// respawns there.
	/// </summary>
	int lastValidPositionX;
	int lastValidPositionY;
	/// <summary>
	/// Last cell Update processed; Awake sets -99 so the first frame always processes the start
	/// cell.
	/// </summary>
	int lastCheckedPositionX;
	int lastCheckedPositionY;

	/// <summary>
	/// Main and secondary occlusion groups now enabled on x and y. 99999 means none has been
	/// enabled yet.
	/// </summary>
	int currentEnableGroup0X;
	int currentEnableGroup0Y;
	int currentEnableGroup1X;
	int currentEnableGroup1Y;
	/// <summary>
	/// Alpha, from 0 to 1, of the black layer OnGUI draws in Fade mode.
	/// </summary>
	float blackFade;
	/// <summary>
	/// Shared by several deaths: world-unit height offset for the door, grinder and blade deaths,
	/// and screen-pixel drop of the timeout texture.
	/// </summary>
	float fallingVel;
	float fallingPos;
	/// <summary>
	/// Pixels per second squared for the falling timeout texture; TimeOutBounceFactor scales the
	/// reversed speed on each bounce.
	/// </summary>
	public float TimeOutGravity = 637f;
	public float TimeOutBounceFactor = 0.67f;
	
	public GameObject follower;
	/// <summary>
	/// Point 2 units along +z from the finish trigger, at the player's height; Update walks the
	/// player toward it while Winning.
	/// </summary>
	Vector3 winningTarget;
	/// <summary>
	/// Count and time of the meat pieces spawned in the current grinder death.
	/// </summary>
	int meatPiecesEmitted;
	float meatTimeLastEmit;
	public bool stepFootActive;

	public float MinimumSpeedFotStepSound = 1f;
	
	FadeStatus fadeSubStatus;
    public Texture grinderOriginalTexture, grinderBloodTexture;
	// ================= setup event

	void Awake () {
		// Must run first: cameraControl is read on the next lines, and setupMinimap needs
		// dynamicMap and dynamicMapCamera.
		retriveObject();
		playerOriginalYPosition=transform.position.y;
		cameraOriginalYPosition=cameraControl.transform.position.y;
		// -99 differs from any cell, so Update handles the starting cell on its first Playing
		// frame.
		lastCheckedPositionX=-99;
		lastCheckedPositionY=-99;
		currentEnableGroup0X=99999;
		currentEnableGroup0Y=99999;
		currentEnableGroup1X=99999;
		currentEnableGroup1Y=99999;
		onSand=false;
		status = GameStatus.Playing;
		setupMinimap();
		// Any saved value other than 0, or no saved value, leaves violence false.
		violence = PlayerPrefs.GetInt("violenceMode",1)==0;
	}
	void Start () {
		// Starts from the identity order, then does 4*n random swaps. With n = 4 that is 16 swaps,
		// and the result is still a permutation.
		miniMapIndexPartMix =new int[GlobalVariable.mapPartNumberOfPieces];
		for(int p=0;p<GlobalVariable.mapPartNumberOfPieces;p++) {
			miniMapIndexPartMix[p]=p;
		}
		for(int mix=0;mix<GlobalVariable.mapPartNumberOfPieces*4;mix++) {
			int r1=Random.Range(0,GlobalVariable.mapPartNumberOfPieces);
			int r2=Random.Range(0,GlobalVariable.mapPartNumberOfPieces);
			int temp=miniMapIndexPartMix[r1];
			miniMapIndexPartMix[r1]=miniMapIndexPartMix[r2];
			miniMapIndexPartMix[r2]=temp;
		}
		// Overrides the inspector value each level, so a door needs a collected key before it
		// opens.
		hasFindKey = false;
	}
	/// <summary>
	/// Drops a marker at each trap cell of the logical grid. The -1 turns a grid index into a world
	/// coordinate, the same shift resetPlaying uses.
	/// </summary>
	void debugTrap() {
		for(int iy=0;iy<miniMapsize;iy++) {	for(int ix=0;ix<miniMapsize;ix++) {
				if(levelCreateScript.mazeLogicalInfo[ix,iy].hasTrap) {
					Instantiate(Resources.Load("PositionSphere"),new Vector3(ix-1,1.5f,iy-1),Quaternion.AngleAxis(levelCreateScript.mazeLogicalInfo[ix,iy].trapRotation,Vector3.up));

				}
			}}
	}
	/// <summary>
	/// Finds components by type name and scene objects by tag. If a tag is missing, the lookup
	/// returns null and the dereference on the same line throws. Values set in the inspector for
	/// dynamicMapCamera and dynamicMap are overwritten here.
	/// </summary>
	void retriveObject() {
		gameGUI = (GameGUI) Camera.mainCamera.GetComponent("GameGUI");
		controller = (DotardPersonController)transform.gameObject.GetComponent("DotardPersonController");

		{
			levelCreateScript = (LevelCreateScript)GameObject.FindGameObjectWithTag("LevelGenerator").GetComponent("LevelCreateScript");
		}
		{
			cameraControl= GameObject.FindGameObjectWithTag("CameraControl");
		}
		{
			dynamicMapCamera = GameObject.FindGameObjectWithTag("DynamicMapCamera");
		}
		{
			dynamicMap = GameObject.FindGameObjectWithTag("DynamicMap");
			// Icons are parented to this object, the map plane's parent, so they sit in the same
			// space as the plane.
			mapView = dynamicMap.transform.parent.gameObject;
		}

	}
	
	void setupMinimap() {
		int mazeNobs = GlobalVariable.getMazeNumberOfBlock();
		// Three cells per maze block plus a border. For example, 10 blocks give 32 cells, and the
		// map view's 10 units give 0.3125 units per cell.
		miniMapsize= (mazeNobs*3+2);
		mapViewDimensionRatio=10.0f/miniMapsize;
		// Starts fully transparent; pixels gain colour only as blocks or zones are revealed.
		miniMapTexture =new Texture2D(GlobalVariable.getMiniMapTextureSizeDimensions(),GlobalVariable.getMiniMapTextureSizeDimensions(),TextureFormat.RGBA32,false,true);
		for(int ix=0;ix<GlobalVariable.getMiniMapTextureSizeDimensions();ix++) {
			for(int iy=0;iy<GlobalVariable.getMiniMapTextureSizeDimensions();iy++) {
				miniMapTexture.SetPixel(ix,iy,Color.clear);
			}
		}
		miniMapTexture.Apply();
		dynamicMapCamera.camera.transparencySortMode = TransparencySortMode.Orthographic;
		dynamicMap.renderer.material.mainTexture = miniMapTexture;
		// Scales UVs by miniMapsize over the texture side, so only the used corner of the texture
		// is shown across the plane.
		dynamicMap.renderer.material.mainTextureScale = new Vector2( (float)miniMapsize / GlobalVariable.getMiniMapTextureSizeDimensions(),(float)miniMapsize / GlobalVariable.getMiniMapTextureSizeDimensions());
		dynamicMap.transform.localPosition = new Vector3(dynamicMap.transform.localPosition.x,dynamicMap.transform.localPosition.y,miniMapReferenceSize[GlobalVariable.mazeSizeIndex]);
		iconSize= miniMapIconReferenceSize[GlobalVariable.mazeSizeIndex];
		iconSize*=playerIconZoomFactor;
		dynamicMapPlayerIcon =GameObject.Find("/MapView/Icon_Player");
		dynamicMapPlayerIcon.transform.localPosition=new Vector3( -(iconSize/2.0f),iconSize/2.0f,miniMapReferenceSize[GlobalVariable.mazeSizeIndex]-0.052f);
		dynamicMapPlayerIcon.transform.eulerAngles = new Vector3(0,90,-90);
		dynamicMapPlayerIcon.transform.localScale = new Vector3(iconSize,1,iconSize);
		iconSize= miniMapIconReferenceSize[GlobalVariable.mazeSizeIndex];
	}
	// ************************** Agent Dead
	
	void reduceTime() {
		// Seconds lost per death depend on difficulty; for index 2 that is 10.
		gameGUI.timeLose(timeLoseForDeath[GlobalVariable.mazeDifficultyIndex]);
	}
	
	void increaseTime() {
		// Gain for each map piece: three times the entry at mazeSizeIndex. Index 1 gives 7*3 = 21.
		gameGUI.timeIncrease(timeLoseForDeath[GlobalVariable.mazeSizeIndex]*3);
	}
	
	// ********************* Game Logic Event
	
	void reportDeath(string lastDeadTrapCode) {
				// Each death ticks three counters keyed by the trap code with suffixes 10, 50 and
				// 100, plus three shared counters.
				GameCenter.ReportProgressTick(lastDeadTrapCode+"10",10);
				GameCenter.ReportProgressTick(lastDeadTrapCode+"50",50);
				GameCenter.ReportProgressTick(lastDeadTrapCode+"100",100);
				GameCenter.ReportProgressTick("dead100",100);
				GameCenter.ReportProgressTick("",1000);
				GameCenter.ReportProgressTick("",100000);
	}
	/// <summary>
	/// Runs whatever the status is. Leaving the closed door hides the no-key cloud, and leaving
	/// sand brings back the normal step clips.
	/// </summary>
	void OnTriggerExit(Collider other) {
        if(other.tag.Equals("CloseDoor")) {
			cloudGUI.SetActiveRecursively(false);
		}
		if(other.tag.Equals("Sand")) {
			onSand = false;
		}
	}



	void OnTriggerEnter(Collider other) {	
		// Once a death, timeout or win is in progress, every trigger is ignored until play
		// resumes.
		if(status != GameStatus.Playing) {
			return;
		}
		
		
		// True makes blockMoviments stop all animations. The door and grinder branches clear it so
		// the animation they start keeps playing.
		bool blockMovements=true;
		// Stored before the tag checks, so collectables overwrite it too.
		lastTrapColliding = other;
		if(debugStopOnCollision) {
			Time.timeScale=0;
			print("Time scale setted to zero");
		}
		StopDeadEffectAfter=0.5f;
		
		// Oil turns on footprints and sends OilTrigger to this object's components; play
		// continues.
		if(other.tag.Equals("Oil")) {
			stepFootActive=true;
			SendMessage("OilTrigger");
			return;
		} else if(other.tag.Equals("Sand")) {
			// Sand turns footprints off, and OilTriggerOff goes to the components.
			onSand = true;
			stepFootActive=false;
			SendMessage("OilTriggerOff");
			return;
		} else if(other.tag.Equals("CloseDoor")) {
			// Without the key only the cloud hint appears; in both cases play continues and no
			// state changes.
			if(hasFindKey) {
				other.transform.parent.gameObject.animation.Play("finish_open");
			}
			else {
				cloudGUI.SetActiveRecursively(true);
			}
			return;
		}
		else if(other.tag.Equals("map")) {
			// notifyMapFound returns the count including this piece, so the first piece reveals
			// zone miniMapIndexPartMix[0].
			increaseTime();
			int mapsFound=gameGUI.notifyMapFound();
			revealMapZone(miniMapIndexPartMix[mapsFound-1]);
			other.animation.Play("MapCapture");

			// Same cell formula as Update: x = 2.3 gives (int)3.8 = 3, which names the icon to
			// remove.
			int mapPosx = (int)(transform.position.x+1.5f);
			int mapPosy = (int)(transform.position.z+1.5f);
			removeIconFromMap("Icon_Map",mapPosx,mapPosy);
			// Collecting the last piece in a timed game reports "mapall" plus the size index.
			if(mapsFound==GlobalVariable.mapPartNumberOfPieces) {
				if(GlobalVariable.timeLimit>0) {
					string mapFindedAllStr="mapall"+GlobalVariable.mazeSizeIndex;
					GameCenter.ReportProgressTick(mapFindedAllStr,1);
				}
			}
			GameCenter.ReportProgressTick("map10",10);
			GameCenter.ReportProgressTick("map100",100);
			GameCenter.ReportProgressTick("",1000);
			return;
		}
		else if(other.tag.Equals("Gate_Dead")) {
			// Front gate death. The gate root is the trigger's parent and receives DeathByFront
			// with the violence flag. A key plane under the trigger shows a random quarter of its
			// texture.
			reportDeath("gate");
			killedAtLeastOnce=true;
			StopDeadEffectAfter=3.0f;
			reduceTime();
			hidePlayer();
			// Kept so resetPlaying can send "reset" to the same gate.
			lastGateTrap=lastTrapColliding.transform.parent.gameObject;
			lastGateTrap.SendMessage("DeathByFront",violence);
			GameObject keyPlan = (GameObject) Instantiate(Resources.Load("GatePlayerKeyPlan"));
			keyPlan.transform.parent = other.transform;
			keyPlan.transform.localPosition=Vector3.zero;
			keyPlan.transform.localRotation=Quaternion.AngleAxis(90f,Vector3.up);
			choiseOneOfQuartherTexture(keyPlan.transform.GetChild(0).gameObject);
			deadType= DeadType.GateTrap;
		}
		else if(other.tag.Equals("Gate_Dead_Back")) {
			// Back gate death. The key plane sits 0.15 along -x in the trigger parent's space and
			// goes to the root, the grandparent, with DeathByBack.
			reportDeath("gate");
			killedAtLeastOnce=true;
			StopDeadEffectAfter=3.0f;
			reduceTime();
			hidePlayer();
			GameObject keyPlan = (GameObject) Instantiate(Resources.Load("GatePlayerKeyPlan"));
			keyPlan.transform.parent = other.transform.parent;
			keyPlan.transform.localPosition=(Vector3.zero)-Vector3.right*0.15f;
			keyPlan.transform.localRotation=Quaternion.AngleAxis(90f,Vector3.up);
			choiseOneOfQuartherTexture(keyPlan.transform.GetChild(0).gameObject);
			lastGateTrap=lastTrapColliding.transform.parent.parent.gameObject;
			lastGateTrap.SendMessage("DeathByBack",keyPlan);
			deadType= DeadType.GateTrap;
		}

		else if(other.tag.Equals("CatapultTrap")) {
 			// The catapult's KeyPlane, under the trigger's grandparent, is shown here and hidden
 			// again in resetPlaying.
 			reportDeath("catapult");
			killedAtLeastOnce=true;
			audio.clip=AudioCatapultTrap;
			audio.Play();
			StopDeadEffectAfter=3.0f;
			reduceTime();
			hidePlayer();
			lastCatapultTrapKeyPlan=other.gameObject.transform.parent.parent.Find("KeyPlane").gameObject;
			choiseOneOfQuartherTexture(lastCatapultTrapKeyPlan);
			lastCatapultTrapKeyPlan.renderer.enabled=true;
			deadType = DeadType.CatapultTrap;
		}
		else if(other.tag.Equals("Grinder_Dead")) {
 			// Grinder death. The player stays visible while the grinder animation and ejection
 			// play at half speed.
 			reportDeath("grind");
			killedAtLeastOnce=true;
			audio.clip=AudioGrinderTrap;
			audio.Play();
			StopDeadEffectAfter=2.0f;
			// Longer with violence on so the meat pieces, which start after 1.1 s, have time to
			// fly.
			if(violence) { StopDeadEffectAfter=2.5f;}
			meatPiecesEmitted=0;
			reduceTime();
			deadType = DeadType.GrinderTrap;
			animation.Play("grinder");
			lastTrapColliding.transform.parent.gameObject.animation.Play("Grinder_Eject");
			foreach (AnimationState state in animation)
			{
				state.speed = 0.5f;
			}
			
			// fallingVel is 0 and Update never changes it for the grinder, so the player is held
			// at the original height.
			blockMovements=false;
			fallingPos=0;
			fallingVel=0;
			int posx = (int)(transform.position.x+1.5f);
			int posy = (int)(transform.position.z+1.5f);
			float trapRotation = levelCreateScript.mazeLogicalInfo[posx,posy].trapRotation+90.0f;
			// Maps the trap rotation plus 90 to an axis parity. Rotation 0 gives 90, then (110/90)
			// = 1, odd, so the player snaps to the trap's x. Rotation 90 gives 180, then 2, even,
			// so z snaps. The +20 keeps angles a little under a multiple of 90 in the right
			// bucket.
			int rotationVal = ((int)((trapRotation+20.0f)/90.0f)) & 1;
			float trapX = other.transform.position.x;
			float trapZ = other.transform.position.z;
			
			if(rotationVal == 0) {
				transform.position = new Vector3(transform.position.x,transform.position.y,trapZ);
			} else {
				transform.position = new Vector3(trapX,transform.position.y,transform.position.z);
			}
			// Turned back on in resetPlaying.
			other.transform.parent.FindChild("Collider Spatial").gameObject.active=false;
		}
		else if(other.tag.Equals("WallTrap")) {
			// Wall death: the player is squashed to 0.3 on x, and resetPlaying restores the scale.
			reportDeath("wall");
			killedAtLeastOnce=true;
			audio.clip = AudioWallTrap;
			audio.Play();
			StopDeadEffectAfter=1.0f;
			reduceTime();
			transform.localScale= new Vector3(0.3f,1.0f,1.0f);
			int posx = (int)(transform.position.x+1.5f);
			int posy = (int)(transform.position.z+1.5f);
			float trapRotation = levelCreateScript.mazeLogicalInfo[posx,posy].trapRotation+90.0f;
			// Only a facing about 90 degrees off the trap angle is snapped onto it.
			float dCur=Mathf.Abs(transform.eulerAngles.y-trapRotation);
			if(dCur>89&&dCur<91) {
				transform.eulerAngles=new Vector3(0,trapRotation,0);
			}
			// Same parity rule as the grinder, but here the player snaps to the nearest whole
			// coordinate: x = 3.7 gives (int)4.2 = 4.
			int trapAngle = ((int)((trapRotation+20.0f)/90.0f)) & 1;
			int trapx = (int)(transform.position.x+0.5f);
			int trapz = (int)(transform.position.z+0.5f);
			if(trapAngle == 0) {
				transform.position = new Vector3(trapx,transform.position.y,transform.position.z);
			} else {
				transform.position = new Vector3(transform.position.x,transform.position.y,trapz);
			}
			// Blood planes are parented to the two door children so they move with the doors.
			if(violence) {
				Transform doorLeft	 =other.transform.GetChild(0);
				Transform doorRight =other.transform.GetChild(1);
				GameObject bloodDoor = (GameObject) Instantiate(Resources.Load("GateBloodPlane"),doorLeft.position, doorLeft.rotation);
				bloodDoor.transform.parent = doorLeft;
				bloodDoor.transform.localPosition = WallTrapLeftPosition;
				bloodDoor = (GameObject) Instantiate(Resources.Load("GateBloodPlane"),doorRight.position,doorRight.rotation);
				bloodDoor.transform.parent = doorRight;
				bloodDoor.transform.localPosition = WallTrapRightPosition;
			}
			deadType = DeadType.WallTrap;
		}
		else if(other.tag.Equals("FlameTrap")) {
			reportDeath("flame");
			killedAtLeastOnce=true;
			audio.clip=AudioFlameTrap;
			audio.Play();
			StopDeadEffectAfter=2.0f;
			reduceTime();
			// resetPlaying puts OriginalPlayerTexture back on both meshes.
			HeadPlayerMesh.renderer.material.mainTexture=FlamePlayerTexture;
			BodyPlayerMesh.renderer.material.mainTexture=FlamePlayerTexture;
			HeadPlayerMesh.transform.GetChild(0).animation.Play("FlameEffect");
			deadType = DeadType.FlameTrap;
		} else if(other.tag.Equals("FinishArea")) {
			// Winning does not return to Playing. It reports progress, walks the player forward
			// and fades to the win scene.
			if(!killedAtLeastOnce) {
				string onesDifficulty="nodead"+GlobalVariable.mazeDifficultyIndex;
				GameCenter.ReportProgressTick(onesDifficulty,1);
			}
			GlobalVariable.justCompletedLevelTime = Time.time;
			if(GlobalVariable.timeLimit>0) {
				// Example: limit 120, start 10, finish at 125 leaves 5 s, which is 10 or less, so
				// "timelimit" is reported.
				float remainTime = GlobalVariable.timeLimit-(GlobalVariable.justCompletedLevelTime-GlobalVariable.levelTimeStart);
				if(remainTime<=10) {
					GameCenter.ReportProgressTick("timelimit",1);
				}
			}
			// One id per size and difficulty pair: size 2 with difficulty 1 gives "finish7".
			string mazeType="finish"+(GlobalVariable.mazeSizeIndex*3+GlobalVariable.mazeDifficultyIndex);
			GameCenter.ReportProgressTick(mazeType,1);
			winningTarget = new Vector3(other.transform.position.x,transform.position.y,other.transform.position.z)+Vector3.forward*2;
			audio.clip = AudioFinish;
			audio.Play();
			// Sets one pixel of the shared fade texture before the camera fade starts.
			CameraFade.blackTexture.SetPixel(1,1,Color.white);
			CameraFade.blackTexture.Apply();
			animation.Play("fuga",AnimationPlayMode.Mix);
			// Status Winning makes OnGUI draw nothing and turns Update into the walk toward
			// winningTarget.
			status = GameStatus.Winning;
			controller.enabled=false;
			CameraFade.GetInstance().fadeDuration=4;
			CameraFade.GetInstance().FadeOut("WinScene");
			deadType = DeadType.Finish;
			return;
		}
		else if(other.tag.Equals("DoorTrap")) {
			// Door death: the player drops under gravity in Update while the run animation plays
			// at triple speed.
			reportDeath("door");
			killedAtLeastOnce=true;
			audio.clip = AudioDoorTrap;
			audio.Play();
			StopDeadEffectAfter=1.5f;
			reduceTime();
			deadType = DeadType.DoorTrap;
			
			animation.Play("run");
			foreach (AnimationState state in animation)
			{
				state.speed = 3;
			}

			blockMovements=false;
			fallingPos=0;
			fallingVel=0;
		} else if(other.tag.Equals("BladeTrap")) {
			// Blade death: Update applies gravity but clamps fallingPos at 0, so the player stays
			// at floor height and animations stop there.
			reportDeath("blade");
			killedAtLeastOnce=true;
			audio.clip = AudioBladeTrap;
			audio.Play();
			StopDeadEffectAfter=bladeDeathDuration;
			reduceTime();
			deadType = DeadType.BladeTrap;

			fallingPos=0;
			blockMovements=true;
			if(violence) {
				Instantiate(Resources.Load("BloodBlade"),transform.position, Quaternion.identity);
			}
		} else if(other.tag.Equals("key")) {
			// Shows the key icon and removes the minimap marker; the door will now open.
			other.animation.Play("MapCapture");
			hasFindKey=true;
			keyIcon.gameObject.active=true;
			int mapPosx = (int)(transform.position.x+1.5f);
			int mapPosy = (int)(transform.position.z+1.5f);
			removeIconFromMap("Icon_Key",mapPosx,mapPosy);
			GameCenter.ReportProgressTick("key"+GlobalVariable.mazeSizeIndex,1);
			return;
		}
		
		// Every death branch reaches this point. A tag matching no branch does too, starting a 0.5
		// s dead phase with the previous deadType.
		blockMoviments(blockMovements);
		status = GameStatus.ManagingDeadAnimation;
		TimeAtStateChange=Time.time;
	}
	/// <summary>
	/// Works only while Playing. It stops the music and starts an 8 s dead phase that drops
	/// TimeOutTexture over the screen.
	/// </summary>
	void TimeOut() {
		if(status != GameStatus.Playing) {
			return;
		}
		BackgroundMusicManager.StopNow();
		audio.clip = AudioTimeOut;
		audio.Play();
		
		StopDeadEffectAfter=8.0f;
		deadType = DeadType.TimeOut;
		blockMoviments(true);
		status = GameStatus.ManagingDeadAnimation;
		TimeAtStateChange=Time.time;
		// The texture starts one screen height above the top; see OnGUI.
		fallingPos=0;
		fallingVel=0;
	}
	
	/// <summary>
	/// Finds the rollers under lastTrapColliding's parent, so it needs the grinder trigger to be
	/// the last one entered.
	/// </summary>
	void setTextureOnGrinder(Texture newTexture) {
		GameObject refParent = lastTrapColliding.transform.parent.gameObject;
		Transform FirstRoller= refParent.transform.FindChild("FirstRoller");
		Transform SecondRoller= refParent.transform.FindChild("SecondRoller");
		FirstRoller.FindChild("Grinder_Wheels01").renderer.material.mainTexture=newTexture;
		FirstRoller.FindChild("Grinder_Wheels02").renderer.material.mainTexture=newTexture;
		SecondRoller.FindChild("Grinder_Wheels01").renderer.material.mainTexture=newTexture;
		SecondRoller.FindChild("Grinder_Wheels02").renderer.material.mainTexture=newTexture;
	}
	
	// ******************** GUI
	void OnGUI() {
		// Depth 2 so this overlay layers against other OnGUI drawing.
		GUI.depth=2;
		if(status == GameStatus.Winning) {
			return;
		}
		// Drawn from fallingPos minus the screen height: 0 is just above the top, and
		// Screen.height covers the whole screen.
		if(deadType == DeadType.TimeOut) {
			GUI.DrawTexture(new Rect(0.0f,fallingPos-Screen.height, Screen.width, Screen.height), TimeOutTexture, ScaleMode.StretchToFill);
		}
		if(status == GameStatus.Playing) {
			
			return;
		}
		
		if(status == GameStatus.ManagingDeadAnimation) {
			return;
		}
		if(fadeMode== FadeMode.Scroll) {
			// The fade texture is twice the screen width tall and ends 5 px inside the grid square
			// below it; both move with ScrollDownPosition.
			GUI.DrawTexture(new Rect(0.0f,ScrollDownPosition-Screen.width*2+5, Screen.width, Screen.width*2), FadeTexture, ScaleMode.StretchToFill);
			GUI.DrawTexture(new Rect(0.0f,ScrollDownPosition, Screen.width, Screen.width), GridTexture, ScaleMode.StretchToFill);
		} else {
			// Black is drawn under the grid with alpha blackFade, and GUI.color is restored so
			// later drawing is not tinted.
			if(blackFade>0) {
				Color cOriginal = GUI.color;
				GUI.color= new Color(1,1,1,blackFade);
				GUI.DrawTexture(new Rect(0.0f,ScrollDownPosition, Screen.width, Screen.height), CameraFade.blackTexture, ScaleMode.StretchToFill);
				GUI.color=cOriginal;
			}
			GUI.DrawTexture(new Rect(0.0f,ScrollDownPosition, Screen.width, Screen.height), GridTexture, ScaleMode.StretchToFill);
		}
	}
	
	/// <summary>
	/// Reactivated by resetPlaying.
	/// </summary>
	void hidePlayer() {
		HeadPlayerMesh.active=false;
		BodyPlayerMesh.active=false;
		ShadowPlayerMesh.active=false;
	}
	
	/// <summary>
	/// Random.Range(0,100) on ints gives 0 to 99, so each axis gets a 0.5 offset on 51..99, 49 of
	/// 100 values.
	/// </summary>
	void choiseOneOfQuartherTexture(GameObject obj) {
		Vector2 v = Vector2.zero;
		if(Random.Range(0,100)>50) {
			v.x=0.5f;
		}
		if(Random.Range(0,100)>50) {
			v.y=0.5f;
		}
		obj.renderer.material.mainTextureOffset=v;
	}
	
	/// <summary>
	/// Looks up the name addIconToMap built, type plus ix, "_" and iy. Clearing the collectable
	/// stops a later reveal from adding the icon again.
	/// </summary>
	void removeIconFromMap(string type, int ix, int iy) {
		GameObject iconObj= GameObject.Find("/MapView/"+type+ix+"_"+iy);
		if(iconObj){
			Destroy(iconObj);
		}
		levelCreateScript.mazeLogicalInfo[ix,iy].collectableObject=CollectableObject.None;
	}
	void addIconToMap(string type, int ix, int iy) {
		GameObject iconObj= (GameObject) Instantiate( Resources.Load(type), Vector3.zero, Quaternion.identity);
		iconObj.name = type+ix+"_"+iy;
		iconObj.transform.parent=mapView.transform;
		// Cell centres are (index + 1.5) times units per cell, shifted by half an icon so the icon
		// is centred; z sits 0.02 in front of the plane.
		iconObj.transform.localPosition=new Vector3(-(iconSize/2.0f)+((ix+1.5f)*mapViewDimensionRatio), iconSize/2.0f+((iy+1.5f)*mapViewDimensionRatio),miniMapReferenceSize[GlobalVariable.mazeSizeIndex]-0.02f);
		iconObj.transform.eulerAngles = new Vector3(0,90,-90);
		iconObj.transform.localScale = new Vector3(iconSize,1,iconSize);
		// Cleared so each cell's icon is added only once.
		levelCreateScript.mazeLogicalInfo[ix,iy].collectableObject=CollectableObject.None;
	}
	void writeMapPixel(int ix, int iy, Color color) {
		// Grid cell (ix,iy) is texture pixel (ix+1,iy+1). Only walls are painted; walkable cells
		// only add map or key icons. Callers must call Apply.
		if(!levelCreateScript.mazeLogicalInfo[ix,iy].isCamminable) {
			miniMapTexture.SetPixel(ix+1,iy+1,color);
		} else if(levelCreateScript.mazeLogicalInfo[ix,iy].collectableObject==CollectableObject.Map) {
			addIconToMap("Icon_Map",ix,iy);
		} else if(levelCreateScript.mazeLogicalInfo[ix,iy].collectableObject==CollectableObject.Key) {
			addIconToMap("Icon_Key",ix,iy);
		}
	}
	/// <summary>
	/// The map splits into mapPartNumberOfPiecesForLathe zones per side, and zone index i is column
	/// i % n, row i / n.
	/// </summary>
	void revealMapZone(int mapZoneIndex) {
		int currentMaxMapSizeXY=miniMapsize-1;
		// Example: miniMapsize 32 and n 3 give 31/3 = 10.33 cells per zone. Zone 4 is column 1,
		// row 1, so its centre is (int)(10.33+6.2) = 16 on both axes.
		float lenMapPieceSize=(float)(currentMaxMapSizeXY)/GlobalVariable.mapPartNumberOfPiecesForLathe;
		int mapZoneMoltip=mapZoneIndex/GlobalVariable.mapPartNumberOfPiecesForLathe;
		int mapZoneSel=mapZoneIndex%GlobalVariable.mapPartNumberOfPiecesForLathe;
		int posx=(int)(mapZoneSel*lenMapPieceSize+lenMapPieceSize*0.6f);
		int posy=(int)(mapZoneMoltip*lenMapPieceSize+lenMapPieceSize*0.6f);
		float sizePieceGain = 0.7f;
		// The box spans the centre plus or minus 0.7 of a zone, plus 1: 16 ± 7.23 gives 9 to 24.
		// It is then clamped to texture pixels 1 through miniMapsize-2.
		int xMapMinDrew=(int)((posx-lenMapPieceSize*sizePieceGain)+1);
		int xMapMaxDrew=(int)((posx+lenMapPieceSize*sizePieceGain)+1);
		int yMapMinDrew=(int)((posy-lenMapPieceSize*sizePieceGain)+1);
		int yMapMaxDrew=(int)((posy+lenMapPieceSize*sizePieceGain)+1);
		if(xMapMinDrew<1) {
			xMapMinDrew=1;
		}
		if(yMapMinDrew<1) {
			yMapMinDrew=1;
		}
		if(xMapMaxDrew>currentMaxMapSizeXY-1) {
			xMapMaxDrew=currentMaxMapSizeXY-1;
		}
		if(yMapMaxDrew>currentMaxMapSizeXY-1) {
			yMapMaxDrew=currentMaxMapSizeXY-1;
		}
		for(int iy=yMapMinDrew;iy<=yMapMaxDrew;iy++) {	for(int ix=xMapMinDrew;ix<=xMapMaxDrew;ix++) {

				int mazeIx= ix-1;
				int mazeIy= iy-1;
				// mazeIx/mazeIy turn the 1-based texture pixel back into a grid index.
				if(!levelCreateScript.mazeLogicalInfo[mazeIx,mazeIy].isCamminable) {
					float rCol=0.59f+Random.Range(-10,10)/150.0f;
					float gCol=0.39f+Random.Range(-10,10)/150.0f;
					float bCol=0.2f+Random.Range(-10,10)/150.0f;
					// Alpha falls from 0.7 at the centre to 0.5 where the Manhattan distance is
					// twice 0.7 of a zone.
					float transparency =0.7f-((Mathf.Abs(ix-posx)+Mathf.Abs(iy-posy))/(lenMapPieceSize*sizePieceGain*2))*0.2f;
					float currentAlpha = miniMapTexture.GetPixel(ix,iy).a;
					// A pixel is only replaced by a more opaque one, so blocks already painted at
					// 0.8 keep their colour.
					if(transparency>currentAlpha) {
						miniMapTexture.SetPixel(ix,iy,new Color(rCol,gCol,bCol,transparency));
					}
				} else {
					// This branch is for walkable cells, where writeMapPixel only adds icons.
					writeMapPixel(mazeIx,mazeIy,Color.black);
				}
			}}
		miniMapTexture.Apply();
	}
	
	void updateMiniMap(int bx, int by) {
		// Blocks already in the dictionary return at once; the rest are painted and recorded.
		int hashPos=bx*1000+by;
		if(mapShowed.ContainsKey(hashPos)) {
			return;
		}
		mapShowed.Add(hashPos,true);
		// Block bx covers cells bx*3 to bx*3+2, e.g. bx 2 gives 6, 7 and 8, clipped below
		// miniMapsize-1.
		for(int ix=bx*3;ix<bx*3+3 && ix< (miniMapsize-1);ix++) {	for(int iy=by*3;iy<by*3+3 && iy<(miniMapsize-1);iy++) {
				float rCol=0.79f+Random.Range(-10,10)/150.0f;
				float gCol=0.39f+Random.Range(-10,10)/150.0f;
				float bCol=0.2f+Random.Range(-10,10)/150.0f;
				writeMapPixel(ix,iy,new Color(rCol, gCol,bCol,0.8f));
			}}
		miniMapTexture.Apply();
		lastMapDrawedX=bx;
		lastMapDrawedY=by;
	}
	
	void checkCustomOcclusion() {
		// Works from the camera's cell, not the player's, and only when that cell changes.
		int posx = (int)(cameraControl.transform.position.x+1.5f);
		int posy = (int)(cameraControl.transform.position.z+1.5f);
		if (posx != lastOcclusionPositionX || posy != lastOcclusionPositionY) {
			lastOcclusionPositionX=posx;
			lastOcclusionPositionY=posy;
			// A group spans 12 cells (3 per block, 4 blocks).
			int mainGroupX = posx/3/4;
			int mainGroupY = posy/3/4;
			int secondaryGroupX = mainGroupX+1;
			// The secondary group is the neighbour nearer the camera. At posx 13, main 1 and 19/12
			// = 1, so secondary is 0. At posx 19, 25/12 = 2, so secondary is 2. Near 0 this gives
			// -1, which the >= 0 checks skip.
			if((posx+6)/3/4 == mainGroupX) {
				secondaryGroupX = mainGroupX-1;
			}
			int secondaryGroupY = mainGroupY+1;
			if((posy+6)/3/4 == mainGroupY) {
				secondaryGroupY = mainGroupY-1;
			}
			// Indexes above the array are clamped to the last group on both axes.
			if(secondaryGroupX>=levelCreateScript.mazeGroups.GetLength(0)) secondaryGroupX= levelCreateScript.mazeGroups.GetLength(0)-1;
			if(secondaryGroupY>=levelCreateScript.mazeGroups.GetLength(0)) secondaryGroupY= levelCreateScript.mazeGroups.GetLength(0)-1;
			if(mainGroupX>=levelCreateScript.mazeGroups.GetLength(0)) mainGroupX= levelCreateScript.mazeGroups.GetLength(0)-1;
			if(mainGroupY>=levelCreateScript.mazeGroups.GetLength(0)) mainGroupY= levelCreateScript.mazeGroups.GetLength(0)-1;
			// The new groups are enabled first, then any old group outside the new set is
			// disabled, so a group in both sets is never switched off.
			if(mainGroupX!=currentEnableGroup0X || mainGroupY!=currentEnableGroup0Y ||
					secondaryGroupX!=currentEnableGroup1X || secondaryGroupY!=currentEnableGroup1Y) {
				if(mainGroupX>=0 && mainGroupY>=0 && !levelCreateScript.mazeGroups[mainGroupX,mainGroupY].active) {
					levelCreateScript.mazeGroups[mainGroupX,mainGroupY].SetActiveRecursively(true);
				}
				if(mainGroupX>=0 && secondaryGroupY>=0 && !levelCreateScript.mazeGroups[mainGroupX,secondaryGroupY].active) {
					levelCreateScript.mazeGroups[mainGroupX,secondaryGroupY].SetActiveRecursively(true);
				}
				if(secondaryGroupX>=0 && mainGroupY>=0 && !levelCreateScript.mazeGroups[secondaryGroupX,mainGroupY].active) {
					levelCreateScript.mazeGroups[secondaryGroupX,mainGroupY].SetActiveRecursively(true);
				}
				if(secondaryGroupX>=0 && secondaryGroupY>=0 && !levelCreateScript.mazeGroups[secondaryGroupX,secondaryGroupY].active) {
					levelCreateScript.mazeGroups[secondaryGroupX,secondaryGroupY].SetActiveRecursively(true);
				}
				// Tokens like "(1x2)" make a set of the new groups that the old ones are tested
				// against.
				string newActiveString = "";
				newActiveString+="("+mainGroupX+"x"+mainGroupY+")";
				newActiveString+="("+mainGroupX+"x"+secondaryGroupY+")";
				newActiveString+="("+secondaryGroupX+"x"+mainGroupY+")";
				newActiveString+="("+secondaryGroupX+"x"+secondaryGroupY+")";
				// Skipped until the first set has been enabled.
				if(currentEnableGroup0X!=99999) {
					if(currentEnableGroup0X>=0 && currentEnableGroup0Y>=0 && !newActiveString.Contains("("+currentEnableGroup0X+"x"+currentEnableGroup0Y+")")) {
						levelCreateScript.mazeGroups[currentEnableGroup0X,currentEnableGroup0Y].SetActiveRecursively(false);
					}
					if(currentEnableGroup0X>=0 && currentEnableGroup1Y>=0 && !newActiveString.Contains("("+currentEnableGroup0X+"x"+currentEnableGroup1Y+")")) {
						levelCreateScript.mazeGroups[currentEnableGroup0X,currentEnableGroup1Y].SetActiveRecursively(false);
					}
					if(currentEnableGroup1X>=0 && currentEnableGroup0Y>=0 && !newActiveString.Contains("("+currentEnableGroup1X+"x"+currentEnableGroup0Y+")")) {
						levelCreateScript.mazeGroups[currentEnableGroup1X,currentEnableGroup0Y].SetActiveRecursively(false);
					}
					if(currentEnableGroup1X>=0 && currentEnableGroup1Y>=0 && !newActiveString.Contains("("+currentEnableGroup1X+"x"+currentEnableGroup1Y+")")) {
						levelCreateScript.mazeGroups[currentEnableGroup1X,currentEnableGroup1Y].SetActiveRecursively(false);
					}
				}
				currentEnableGroup0X=mainGroupX;
				currentEnableGroup0Y=mainGroupY;
				currentEnableGroup1X=secondaryGroupX;
				currentEnableGroup1Y=secondaryGroupY;
			}
		}
	}
	
	
	void updateMinimapCamera() {
		// Places the player icon with +2.5 cells and the zoomed size, just in front of the plane.
		dynamicMapPlayerIcon.transform.localPosition=new Vector3( -(iconSize*playerIconZoomFactor/2.0f)+((transform.position.x+2.5f)*mapViewDimensionRatio),iconSize*playerIconZoomFactor/2.0f+((transform.position.z+2.5f)*mapViewDimensionRatio),miniMapReferenceSize[GlobalVariable.mazeSizeIndex]-0.02f);
		// Moves a fraction 5*deltaTime of the remaining distance each frame toward
		// targetMiniCameraPosition.
		dynamicMapCamera.transform.localPosition = Vector3.Lerp(dynamicMapCamera.transform.localPosition,targetMiniCameraPosition,5.0f*Time.deltaTime);
	}
	public float playerIconZoomFactor=1.5f;
	// Update is called once per frame
	void Update () {
		// While Winning, the player faces the target and moves 3.5 units per second toward it.
		if(status == GameStatus.Winning) {
			Vector3 dir = winningTarget-transform.position;
			dir.Normalize();
			transform.rotation = Quaternion.LookRotation(dir);
			transform.Translate(dir*3.5f*Time.deltaTime,Space.World);
			return;
		}
		if(status == GameStatus.Playing) {
			// Occlusion and the minimap camera update every Playing frame; the cell work below
			// runs only when the player's cell changes.
			checkCustomOcclusion();
			updateMinimapCamera();
			int posx = (int)(transform.position.x+1.5f);
			int posy = (int)(transform.position.z+1.5f);
			if(posx!=lastCheckedPositionX || posy!= lastCheckedPositionY) {
				lastCheckedPositionX=posx;
				lastCheckedPositionY=posy;
				// Three grid cells make one minimap block.
				int miniPosx = posx/3;
				int miniPosy = posy/3;
					if(miniPosx!=lastMapDrawedX || miniPosy!=lastMapDrawedY) {
						updateMiniMap(miniPosx,miniPosy);

					}
				if(posx!=lastValidPositionX || posy!=lastValidPositionY) {
					bool isValidTrap = true;
					// Only negative indexes and y past the second dimension skip the lookup; those
					// cells count as trap-free.
					int maxMapSize = levelCreateScript.mazeLogicalInfo.GetLength(1);
					if(posx>=0 && posy>=0  && posy< maxMapSize) {
						isValidTrap=!levelCreateScript.mazeLogicalInfo[posx,posy].hasTrap;
					}
					if( isValidTrap) {
						lastValidPositionX=posx;
						lastValidPositionY=posy;
					}
				}
			}
		} else if(status == GameStatus.ManagingDeadAnimation) {
			// When the time is up, status switches to GridScrollDown, and the effects below still
			// run this frame.
			if(Time.time-TimeAtStateChange>StopDeadEffectAfter) {
				startScrollDown();
			}
			// Gravity in pixels. Hitting the bottom reverses and scales the speed, e.g. 300
			// becomes -201; below 2 it stops.
			if(deadType== DeadType.TimeOut) {
				fallingVel += TimeOutGravity*Time.deltaTime;
				fallingPos += fallingVel*Time.deltaTime;
				if(fallingPos>Screen.height) {
					fallingVel*=-TimeOutBounceFactor;
					if(Mathf.Abs(fallingVel)<2f) {
						fallingVel=0;
					}
					fallingPos=Screen.height;
				}
			}
			
			// Door fall: velocity loses 9.8 per second each second. The camera height is pinned so
			// the camera does not follow.
			if(deadType== DeadType.DoorTrap) {
				fallingVel -= 9.8f*Time.deltaTime;
				fallingPos += fallingVel*Time.deltaTime;
				transform.position=new Vector3(transform.position.x,playerOriginalYPosition+fallingPos,transform.position.z);
				cameraControl.transform.position=new Vector3(cameraControl.transform.position.x,cameraOriginalYPosition,cameraControl.transform.position.z);
			}
			if(deadType== DeadType.GrinderTrap) {
				fallingPos += fallingVel*Time.deltaTime;
				transform.position=new Vector3(transform.position.x,playerOriginalYPosition+fallingPos,transform.position.z);
				cameraControl.transform.position=new Vector3(cameraControl.transform.position.x,cameraOriginalYPosition,cameraControl.transform.position.z);
				// With violence, after 1.1 s, up to 11 pieces spawn from prefabs MeatPiece1 to
				// MeatPiece11, one every meatPieceEverySecond seconds.
				if(violence && Time.time-TimeAtStateChange>1.1f && meatPiecesEmitted<11) {
					if(meatPiecesEmitted==0 || Time.time-meatTimeLastEmit>meatPieceEverySecond) {
						meatPiecesEmitted++;
						meatTimeLastEmit=Time.time;
						GameObject obj = ((GameObject) Instantiate( Resources.Load("MeatPiece"+meatPiecesEmitted),lastTrapColliding.transform.position+Vector3.up*1f, Quaternion.identity));
						// Yaw 90 or 270 gives an odd quarter turn, so the random x and z speeds
						// are swapped to follow the trap's axis.
						int trapQuarterTurns = (int)(lastTrapColliding.transform.rotation.eulerAngles.y/90);
						Vector3 rndFromTo = new Vector3(Random.Range(meatVelocityFrom.x,meatVelocityTo.x),Random.Range(meatVelocityFrom.y,meatVelocityTo.y),Random.Range(meatVelocityFrom.z,meatVelocityTo.z));
						if( (trapQuarterTurns & 1) == 0) {
							obj.rigidbody.velocity=new Vector3(rndFromTo.x,rndFromTo.y,rndFromTo.z);
						} else {
							obj.rigidbody.velocity=new Vector3(rndFromTo.z,rndFromTo.y,rndFromTo.x);
						}
						// The first piece also spawns the blood prefab, and the third paints the
						// grinder bloody.
						if(meatPiecesEmitted==1) {
							Instantiate(Resources.Load("BloodGrinder"),lastTrapColliding.transform.position, Quaternion.identity);
						}
						if(meatPiecesEmitted == 3) {
							setTextureOnGrinder(grinderBloodTexture);
						}
					}
				}
			}
			// Blade fall: once fallingPos would drop below 0, it is clamped there and animations
			// stop.
			if(deadType== DeadType.BladeTrap) {
				fallingVel -= 9.8f*Time.deltaTime;
				fallingPos += fallingVel*Time.deltaTime;
				if(fallingPos<0) {
					fallingPos=0;
					animation.Stop();
				}
				transform.position=new Vector3(transform.position.x,playerOriginalYPosition+fallingPos,transform.position.z);
				cameraControl.transform.position=new Vector3(cameraControl.transform.position.x,cameraOriginalYPosition,cameraControl.transform.position.z);
			}
		} else if(status == GameStatus.GridScrollDown) {
			// The timeout texture keeps bouncing during the scroll, without the stop threshold.
			if(deadType==DeadType.TimeOut) {
				fallingVel += TimeOutGravity*Time.deltaTime;
				fallingPos += fallingVel*Time.deltaTime;
				if(fallingPos>Screen.height) {
					fallingVel*=-TimeOutBounceFactor;
					fallingPos=Screen.height;
				}
			}
			// fadeMode picks the transition; both end by calling resetPlaying and returning to
			// Playing.
			if(fadeMode== FadeMode.Scroll) {
				processScrollMode();
			} else {
				processFadeMode();
			}
		}
	}
	
	void processScrollMode() {
		// Runs from -width to height+2*width over ReloadGameTime. Lerp clamps at 1, so the end is
		// reached at ReloadGameTime.
		ScrollDownPosition = Mathf.Lerp(-Screen.width,Screen.height+Screen.width*2,(Time.time-TimeAtStateChange)/ReloadGameTime);
		// Runs on each frame once the grid passes the bottom, until the scroll ends.
		if(ScrollDownPosition>=Screen.height)
		{
			resetPlaying();
		}
		// At the far end control comes back. Example: 800x600 screen and 1 s give respawn from
		// 1400/3000 = 0.47 s and control at 1 s.
		if(ScrollDownPosition>=Screen.height+Screen.width*2) {

			activeMoviments();
			status = GameStatus.Playing;
		}
	}
	
	public void stopFootPrint() {
		stepFootActive=false;
	}
	
	/// <summary>
	/// The step clip plays only above MinimumSpeedFotStepSound, and a footprint spawns only after
	/// oil.
	/// </summary>
	void step1_Event() {
		float velocity = controller.GetSpeed();
		if(velocity>MinimumSpeedFotStepSound) {
			if(onSand) 
				audio.clip = AudioStep1_sand;
			else
				audio.clip = AudioStep1;
			audio.Play();
		}
		if(stepFootActive) {
			Instantiate(Resources.Load("FootPrintLeft"),transform.position,transform.rotation);
		}
	}
	void step2_Event() {
		float velocity = controller.GetSpeed();
		if(velocity>MinimumSpeedFotStepSound) {
			if(onSand) 
				audio.clip = AudioStep2_sand;
			else
				audio.clip = AudioStep2;
			audio.Play();
		}
		if(stepFootActive) {
			Instantiate(Resources.Load("FootPrintRight"),transform.position,transform.rotation);
		}
	}
	
	/// <summary>
	/// Splits ReloadGameTime 20/60/20: grid down, fade to black, grid out. With 1 s that is 0.2,
	/// 0.6 and 0.2 s.
	/// </summary>
	void processFadeMode() {
		if(fadeSubStatus == FadeStatus.GridDown) {
			// Overwrites the -width start set by startScrollDown with a drop from one screen
			// height above.
			ScrollDownPosition = Mathf.Lerp(-Screen.height,0,(Time.time-TimeAtStateChange)/(ReloadGameTime*0.2f));
			if(ScrollDownPosition>=0)
			{
				ScrollDownPosition=0;
				TimeAtStateChange=Time.time;
				SoundEffectsManager.PlaySoundEffect(1);
				fadeSubStatus=FadeStatus.FadeToBlack;
			}		
		} else if(fadeSubStatus == FadeStatus.FadeToBlack) {
			// The player is reset only once the screen is fully black.
			blackFade = Mathf.Lerp(0,1,(Time.time-TimeAtStateChange)/(ReloadGameTime*0.6f));
			if(blackFade>=1)
			{
				blackFade=1;
				// A timeout never respawns; the lose scene loads and waitingLevelLoad has no
				// branch, so this method does nothing more.
				if(deadType==DeadType.TimeOut) {
					CameraFade.GetInstance().FadeOut("LoseScene");
					fadeSubStatus=FadeStatus.waitingLevelLoad;
					return;
				}
				TimeAtStateChange=Time.time;
				fadeSubStatus=FadeStatus.GridOut;
				resetPlaying();
			}		
		} else if(fadeSubStatus == FadeStatus.GridOut) {
			// The grid slides off downward, and control returns when it passes the bottom.
			ScrollDownPosition = Mathf.Lerp(0,Screen.height,(Time.time-TimeAtStateChange)/(ReloadGameTime*0.2f));
			if(ScrollDownPosition>=Screen.height)
			{
				ScrollDownPosition=Screen.height;
				TimeAtStateChange=Time.time;
				activeMoviments();
				status = GameStatus.Playing;
			}		
		}
		
	}

	void startScrollDown() {
		status = GameStatus.GridScrollDown;
		fadeSubStatus=FadeStatus.GridDown;
		TimeAtStateChange=Time.time;
		// Starting point for Scroll mode; Fade mode resets it on its first frame.
		ScrollDownPosition= -Screen.width;
		blackFade=0;
	}
	
	/// <summary>
	/// Disables the controller; animations stop only when lockAnimation is true.
	/// </summary>
	void blockMoviments(bool lockAnimation) {
		controller.enabled=false;
		if(lockAnimation) {
			animation.Stop();
		}
	}

	/// <summary>
	/// Re-enables the controller and then calls its stop method.
	/// </summary>
	void activeMoviments() {
		controller.enabled=true;
		controller.stop();
	}
	
	void resetPlaying() {
		HeadPlayerMesh.renderer.material.mainTexture=OriginalPlayerTexture;
		BodyPlayerMesh.renderer.material.mainTexture=OriginalPlayerTexture;
		HeadPlayerMesh.active=true;
		BodyPlayerMesh.active=true;
		ShadowPlayerMesh.active=true;
		transform.localScale=new Vector3(1,1,1);
		// Converts the stored cell back to world space: cell 5 gives x = 4, and 4 + 1.5 truncates
		// back to 5.
		transform.position = new Vector3(lastValidPositionX-1,playerOriginalYPosition, lastValidPositionY-1);
		cameraControl.transform.position=new Vector3(cameraControl.transform.position.x,cameraOriginalYPosition,cameraControl.transform.position.z);
		
		// Cleanup depends on deadType, which still holds the death that started this reset.
		if(deadType== DeadType.CatapultTrap) {
			lastCatapultTrapKeyPlan.renderer.enabled=false;
		}
		
		// Turns the grinder collider back on, restores the texture and idle animation, and
		// destroys all "Meat" objects.
		if(deadType== DeadType.GrinderTrap) {
			lastTrapColliding.transform.parent.FindChild("Collider Spatial").gameObject.active=true;
			setTextureOnGrinder(grinderOriginalTexture);
			lastTrapColliding.transform.parent.gameObject.animation.Play("Grinder_trap");
			GameObject[] mts= GameObject.FindGameObjectsWithTag("Meat");
			foreach (GameObject obj in mts)
			{
				Destroy(obj);
			}
		}
		// Sends "reset" to the gate root stored when the player died.
		if(deadType== DeadType.GateTrap) {
			lastGateTrap.SendMessage("reset");
		}
		
		// Removes blood and oil trail objects left by any death.
		GameObject[] bs= GameObject.FindGameObjectsWithTag("blood");
        foreach (GameObject obj in bs)
        {
            Destroy(obj);
        }
		GameObject[] bo= GameObject.FindGameObjectsWithTag("OilTrail");
        foreach (GameObject obj in bo)
        {
            Destroy(obj);
        }
		
		// Puts animation speed back to 1 after the grinder (0.5) and door (3) deaths, then idles.
		foreach (AnimationState state in animation)
		{
			state.speed = 1;
		}
		transform.animation.Play("idle",PlayMode.StopAll);
	}
}
