using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sets up the board from GUISettingss, places fifteen checkers per player, restores a saved
/// position from gameChain when one exists, and draws the player labels and instructions.
/// </summary>
public class GameInfo : MonoBehaviour 
{
	//indicates the game has ended, shows the game over panel.
	public bool gameOver;
	public bool tempMessage;
	
	public string playerOneTempMessage;
	public string playerTwoTempMessage;
	
	//Material array for possible colors per player to choose
	public Material[] playerOneMaterial;
	public Material[] playerTwoMaterial;
	
	public Mesh[] playersMeshFilters;
	
	//material array for possible table materials to choose
	public Material[] tableMaterials;
	
	//material array for possible checker point materials to choose
	public Material[] pointsMaterials;
	public Material[] pointsMaterialsOn;
	public Material[] pointsMaterialsGo;
	
	public Material[] allPointMaterials;
	
	//a reference of the table in the editor
	public GameObject table;      
	//a reference of the dices in the editor
	public GameObject[] dice;   

	//array of possible materials for the dices
	public Material[] allDiceMaterials;  

	//reference of the checker prefab, will be instantiated on game start
	public GameObject checkerPrefab;
	
	public Color currentPlayerTextColor;
	public Color nextPlayerTextColor;

	//skinRest is the onw used on the game, as GUI controls overrides this gameinfo skin, another
	//skin is used on the game rather than the one used for all other functions
	public GUISkin skinRest;
	
	//used for title texts
	public GUIStyle TitleText;

	//used for statements texts
	public GUIStyle CustomText;

	//used for player notifications
	public GUIStyle playerGUIStyle;
	//used for buttons
	public GUIStyle buttonStyleOne;
	
	//used for buttons
	public GUIStyle buttonStyleTwo;
	
	//array for the 4 allowed colors on game
	public Texture2D[] playerColors;
	
	//a reference to the instructions texture
	public Texture2D gameGuide;
	
	//a reference to the game over texture
	public Texture2D gameOverTexture;
	
	public Color[] playersTextColor;

	PlayerController PC;

	/// <summary>
	/// When assigned, Update spins it about its own up axis with the horizontal input axis.
	/// </summary>
	public Transform tempChecker;
	float testY;
	bool showInst;
		
	public Texture2D instructions;
	
	public Texture2D[] chipsDark;
	public Texture2D[] chipsLight;
	
	Texture2D chipDark;
	Texture2D chipLight;
	
	/// <summary>
	/// OnGUI scales against this field but decides whether to scale with GUISettingss.widthLimit;
	/// both start at 1280.
	/// </summary>
	int widthLimit = 1280;

	//this method holds all initialization for the game, it's basically a start method
	void Start () 
	{
		// checkerType indexes chipsDark, chipsLight, both player material arrays and
		// playersMeshFilters, so each needs an entry for every checker type.
		chipDark = chipsDark[GUISettingss.checkerType];
		chipLight = chipsLight[GUISettingss.checkerType];
		
		// Kept as a copy, so dismissing the instructions in Update leaves
		// GUISettingss.showInstructions untouched.
		showInst = GUISettingss.showInstructions;
		
		PC = gameObject.GetComponent<PlayerController>();  
		
		// A non-empty gameChain restores a saved position; these flags are cleared before
		// PlayerStart is called.
		if(GUISettingss.gameChain != null && GUISettingss.gameChain != string.Empty)
		{
			PC.firstTurn = false;
			PC.dice_1.firstThrow = false;
			PC.dice_2.firstThrow = false;
		}
		//call player controller initializer method
		PC.PlayerStart();  

		//apply selected table material
		table.GetComponent<Renderer>().material = tableMaterials[GUISettingss.tableType];

		//applay selected checker point material
		GameObject[] point = GameObject.FindGameObjectsWithTag("Point");
		
		foreach(GameObject aPoint in point)
		{
			aPoint.GetComponent<Renderer>().material = pointsMaterials[GUISettingss.pointType];
		}

		//apply selected dice material
		foreach(GameObject Adice in dice)
		{
			Adice.GetComponent<Renderer>().material = allDiceMaterials[GUISettingss.diceType];
		}
		
		 //place 2 checkers per player on point 0
		for(int i=0; i<2; i++)						
		{	
			//instantiate player 1 checker, set material, set owner, set at point.
			GameObject aChecker = Instantiate(checkerPrefab, PC.playerOneOrder[0].position, PC.playerOneOrder[0].rotation) as GameObject;
			// Random yaw per checker. PointCheckersArrange reapplies each checker's local yaw when
			// it resets the tilt, so the variety survives re-arranging.
			aChecker.transform.localEulerAngles = new Vector3(0, Random.Range(0, 360), 0);
			// Parent first: PointCheckersArrange lays out only the children of the point it is
			// given.
			aChecker.transform.parent = PC.playerOneOrder[0];
			aChecker.GetComponent<Renderer>().material = playerOneMaterial[GUISettingss.checkerType];
			aChecker.GetComponent<MeshFilter>().mesh = playersMeshFilters[GUISettingss.checkerType];
			// Owner 0 is player one and 1 is player two; the gameChain restore splits checkers by
			// this value.
			aChecker.GetComponent<CheckerInfo>().playerOwner = 0;
			aChecker.transform.name = "Checker";
			aChecker.GetComponent<Collider>().isTrigger = true;
            PointCheckersArrange(PC.playerOneOrder[0]);
			
			//instantiate player 2 checker, set material, set owner, set at point.
			aChecker = Instantiate(checkerPrefab, PC.playerTwoOrder[0].position, PC.playerTwoOrder[0].rotation) as GameObject;
			aChecker.transform.localEulerAngles = new Vector3(0, Random.Range(0, 360), 0);
			aChecker.transform.parent = PC.playerTwoOrder[0];
			aChecker.GetComponent<Renderer>().material = playerTwoMaterial[GUISettingss.checkerType];
			aChecker.GetComponent<MeshFilter>().mesh = playersMeshFilters[GUISettingss.checkerType];
			aChecker.GetComponent<CheckerInfo>().playerOwner = 1;
			aChecker.transform.name = "Checker";
			aChecker.GetComponent<Collider>().isTrigger = true;
			PointCheckersArrange(PC.playerTwoOrder[0]);
		}
		
		 //place 5 checkers per player on point 11
		for(int i=0; i<5; i++)						
		{	
			//instantiate player 1 checker, set material, set owner, set at point.
			GameObject aChecker = Instantiate(checkerPrefab, PC.playerOneOrder[11].position, PC.playerOneOrder[11].rotation) as GameObject;
			aChecker.transform.localEulerAngles = new Vector3(0, Random.Range(0, 360), 0);
			aChecker.transform.parent = PC.playerOneOrder[11];
			aChecker.GetComponent<Renderer>().material = playerOneMaterial[GUISettingss.checkerType];
			aChecker.GetComponent<MeshFilter>().mesh = playersMeshFilters[GUISettingss.checkerType];
			aChecker.GetComponent<CheckerInfo>().playerOwner = 0;
			aChecker.transform.name = "Checker";
			aChecker.GetComponent<Collider>().isTrigger = true;
			PointCheckersArrange(PC.playerOneOrder[11]);
			
			//instantiate player 2 checker, set material, set owner, set at point.
			aChecker = Instantiate(checkerPrefab, PC.playerTwoOrder[11].position, PC.playerTwoOrder[11].rotation) as GameObject;
			aChecker.transform.localEulerAngles = new Vector3(0, Random.Range(0, 360), 0);
			aChecker.transform.parent = PC.playerTwoOrder[11];
			aChecker.GetComponent<Renderer>().material = playerTwoMaterial[GUISettingss.checkerType];
			aChecker.GetComponent<MeshFilter>().mesh = playersMeshFilters[GUISettingss.checkerType];
			aChecker.GetComponent<CheckerInfo>().playerOwner = 1;
			aChecker.transform.name = "Checker";
			aChecker.GetComponent<Collider>().isTrigger = true;
			PointCheckersArrange(PC.playerTwoOrder[11]);
		}
		
		 //place 3 checkers per player on point 16
		for(int i=0; i<3; i++)		         				
		{	
			//instantiate player 1 checker, set material, set owner, set at point.
			GameObject aChecker = Instantiate(checkerPrefab, PC.playerOneOrder[16].position, PC.playerOneOrder[16].rotation) as GameObject;
			aChecker.transform.localEulerAngles = new Vector3(0, Random.Range(0, 360), 0);
			aChecker.transform.parent = PC.playerOneOrder[16];
			aChecker.GetComponent<Renderer>().material = playerOneMaterial[GUISettingss.checkerType];
			aChecker.GetComponent<MeshFilter>().mesh = playersMeshFilters[GUISettingss.checkerType];
			aChecker.GetComponent<CheckerInfo>().playerOwner = 0;
			aChecker.transform.name = "Checker";
			aChecker.GetComponent<Collider>().isTrigger = true;
			PointCheckersArrange(PC.playerOneOrder[16]);
			
			//instantiate player 2 checker, set material, set owner, set at point.
			aChecker = Instantiate(checkerPrefab, PC.playerTwoOrder[16].position, PC.playerTwoOrder[16].rotation) as GameObject;
			aChecker.transform.localEulerAngles = new Vector3(0, Random.Range(0, 360), 0);
			aChecker.transform.parent = PC.playerTwoOrder[16];
			aChecker.GetComponent<Renderer>().material = playerTwoMaterial[GUISettingss.checkerType];
			aChecker.GetComponent<MeshFilter>().mesh = playersMeshFilters[GUISettingss.checkerType];
			aChecker.GetComponent<CheckerInfo>().playerOwner = 1;
			aChecker.transform.name = "Checker";
			aChecker.GetComponent<Collider>().isTrigger = true;
			PointCheckersArrange(PC.playerTwoOrder[16]);
		}

		 //place 5 checkers per player on point 18
		for(int i=0;i<5;i++)							   
		{				
			//instantiate player 1 checker, set material, set owner, set at point.
			GameObject aChecker = Instantiate(checkerPrefab, PC.playerOneOrder[18].position, PC.playerOneOrder[18].rotation) as GameObject;
			aChecker.transform.localEulerAngles = new Vector3(0, Random.Range(0, 360), 0);
			aChecker.transform.parent = PC.playerOneOrder[18];
			aChecker.GetComponent<Renderer>().material = playerOneMaterial[GUISettingss.checkerType];
			aChecker.GetComponent<MeshFilter>().mesh = playersMeshFilters[GUISettingss.checkerType];
			aChecker.GetComponent<CheckerInfo>().playerOwner = 0;
			aChecker.transform.name = "Checker";
			aChecker.GetComponent<Collider>().isTrigger = true;
			PointCheckersArrange(PC.playerOneOrder[18]);
			
			//instantiate player 2 checker, set material, set owner, set at point.
			aChecker = Instantiate(checkerPrefab, PC.playerTwoOrder[18].position, PC.playerTwoOrder[18].rotation) as GameObject;
			aChecker.transform.localEulerAngles = new Vector3(0, Random.Range(0, 360), 0);
			aChecker.transform.parent = PC.playerTwoOrder[18];
			aChecker.GetComponent<Renderer>().material = playerTwoMaterial[GUISettingss.checkerType];
			aChecker.GetComponent<MeshFilter>().mesh = playersMeshFilters[GUISettingss.checkerType];
			aChecker.GetComponent<CheckerInfo>().playerOwner = 1;
			aChecker.transform.name = "Checker";
			aChecker.GetComponent<Collider>().isTrigger = true;
			PointCheckersArrange(PC.playerTwoOrder[18]);
			
		}
		
		//Load and play gamechain if exists
		if (GUISettingss.gameChain != null && GUISettingss.gameChain != string.Empty)
		{
			// The four loops above give each player 2+5+3+5 = 15 checkers, matching the fifteen
			// chain entries read per player below.
			List<GameObject> checkers = new List<GameObject>(GameObject.FindGameObjectsWithTag("Checker"));
			List<GameObject> player1Checkers = new List<GameObject>();
			List<GameObject> player2Checkers = new List<GameObject>();	
			
			// Chain layout is '*'-separated point indices: entries 0 to 14 for player one, 15 to
			// 29 for player two, and a final entry read as a player number. A shorter chain throws
			// IndexOutOfRangeException, and a non-numeric entry makes int.Parse throw
			// FormatException.
			string[] chainCheckerPoint = GUISettingss.gameChain.Split('*');
			
			//get players checkers
			for(int i = 0; i < checkers.Count; i++)
			{
				if(checkers[i].GetComponent<CheckerInfo>().playerOwner == 0)
				{
					player1Checkers.Add(checkers[i]);
				}
				else
				{
					player2Checkers.Add(checkers[i]);
				}
			}
			
			// Which checker takes which entry does not matter, since one player's checkers share
			// material, mesh and owner.
			for(int i = 0; i < player1Checkers.Count; i++)
			{
				int indexItem = int.Parse(chainCheckerPoint[i]);
				// Stops the setup tweens from PointCheckersArrange, which would otherwise keep
				// moving the checker after it is placed below.
				iTween.Stop(player1Checkers[i]);
				player1Checkers[i].transform.position = PC.playerOneOrder[indexItem].position;
				player1Checkers[i].transform.eulerAngles = PC.playerOneOrder[indexItem].eulerAngles;
				player1Checkers[i].transform.parent = PC.playerOneOrder[indexItem];
				// Index 25 holds hit checkers: they are renamed Blot and listed as hit for that
				// player.
				if(indexItem == 25)
				{
					player1Checkers[i].transform.name = "Blot";
					PC.playerOneHittedBlots.Add(player1Checkers[i].transform);
				}
				iTween.Stop(player1Checkers[i]);
				
				PointCheckersArrange(player1Checkers[i].transform.parent);
			}
			
			for(int i = 0; i < player2Checkers.Count; i++)
			{
				// Player two's entries start at 15, so checker i reads entry 15 + i; with fifteen
				// checkers that is entries 15 to 29.
				int indexItem = 15;
				indexItem = int.Parse(chainCheckerPoint[indexItem + i]);
				iTween.Stop(player2Checkers[i]);
				player2Checkers[i].transform.position = PC.playerTwoOrder[indexItem].position;
				player2Checkers[i].transform.eulerAngles = PC.playerTwoOrder[indexItem].eulerAngles;
				player2Checkers[i].transform.parent = PC.playerTwoOrder[indexItem];
				if(indexItem == 25)
				{
					player2Checkers[i].transform.name = "Blot";
					PC.playerTwoHittedBlots.Add(player2Checkers[i].transform);
				}
				iTween.Stop(player2Checkers[i]);
				
				PointCheckersArrange(player2Checkers[i].transform.parent);
			}
			
			//re-arrange the checkers on all points again
			for(int i = 0; i < PC.playerOneOrder.Count - 1; i++)
            {
                PointCheckersArrange(PC.playerOneOrder[i]);
			}
			
			for(int i = 0; i < PC.playerTwoOrder.Count - 1; i++)
            {
                PointCheckersArrange(PC.playerTwoOrder[i]);
			}
			
			// A final entry of 0 sets currentPlayer to 1 and any other value sets 0, before
			// NextPlayer is called.
			if(int.Parse(chainCheckerPoint[chainCheckerPoint.Length - 1 ]) == 0)
			{
				PC.currentPlayer = 1;	
			}
			else
			{
				PC.currentPlayer = 0;
			}
				
			PC.NextPlayer();
			
		}//end chain game actions
		
	}// end start

	//Gui render method, responsible for everything gui related.
	void OnGUI()
	{
		
		//this is for custom resolution support, scaling the interface correctly on small screens and mobile devices
		
		int width = Screen.width;
		int height = Screen.height;
		
		bool mobilePlatform = ((Application.platform == RuntimePlatform.IPhonePlayer) || (Application.platform == RuntimePlatform.Android));
		
		// Narrow screens and all mobile devices draw in a virtual space 1280 wide. Example: a
		// 960x540 screen scales by 960/1280 = 0.75, giving width 1280 and height 1280*540/960 =
		// 720; a 1920-wide phone scales up by 1.5. Height uses integer division.
		if (Screen.width < GUISettingss.widthLimit || mobilePlatform)
		{
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0, 1, 0)),
			new Vector3(1.0f * Screen.width / widthLimit, 1.0f * Screen.width / widthLimit, 1.0f));
			
			width = widthLimit;
			height = widthLimit * Screen.height / Screen.width;
		}

		//choose text color depending on current player
		if(PC.currentPlayer == 0 || PC.firstTurn)
		{
			buttonStyleOne.normal.textColor = currentPlayerTextColor;
		}
		else
		{
			buttonStyleOne.normal.textColor = nextPlayerTextColor;	
		}
		
		//Initial notifcations
		GUI.Box(new Rect ( 8 , height - 68 , 64 , 64 ) , chipDark, playerGUIStyle);
		GUI.skin.label.alignment = TextAnchor.UpperLeft;
		GUI.Label(new Rect ( 80 , height - 64 , 128 , 64 ) , LanguageManager.GetText("Player 1") + "\n" + PC.playersStatus[0] +  " " + playerOneTempMessage, buttonStyleOne);
			
		//choose text color depending on current player
		if(PC.currentPlayer == 1 || PC.firstTurn)
		{
			buttonStyleTwo.normal.textColor = currentPlayerTextColor;
		}
		else
		{
			buttonStyleTwo.normal.textColor = nextPlayerTextColor;
		}
		
		GUI.Box(new Rect ( width - 72 , height - 68 , 64 , 64 ) , chipLight, playerGUIStyle);
		GUI.skin.label.alignment = TextAnchor.UpperRight;
		GUI.Label(new Rect ( width - 208 , height - 64 , 128 , 64) , LanguageManager.GetText("Player 2") + "\n" + playerTwoTempMessage  + " " + PC.playersStatus[1], buttonStyleTwo );
		
		if(gameOver)
		{
			string winnerString = string.Empty;
			
			GUI.Box( new Rect (width * 0.5f - 256,  height -7 , 512 , 8) , string.Empty, playerGUIStyle);
			GUI.Box( new Rect (width * 0.5f - 256,  0 , 512 , 8) , string.Empty, playerGUIStyle);
			GUI.skin = skinRest;
			GUI.BeginGroup(new Rect(width * 0.5f - 300,height * 0.5f - 200, 600, 400));
			{
				GUI.DrawTexture(new Rect(0,80,600,300), gameOverTexture);
				GUI.Label(new Rect(100 , 180 , 400, 60), winnerString, TitleText);
			}GUI.EndGroup();
		}
		
		GUI.skin = skinRest;
		
		if(showInst)
		{
			
			//Show Instructions
			GUI.Box(new Rect (width * 0.5f - 256 , height * 0.5f - 256 , 512 , 512) , instructions);
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			// Font size and alignment set on GUI.skin.label persist on skinRest's label style,
			// which is why both are reset after the instructions.
			GUI.skin.label.fontSize = 48;
			GUI.Label(new Rect(width * 0.5f - 230 , height * 0.5f - 230, 460, 120), LanguageManager.GetText("GuideTitle"));
			//notice that each language next defines a new alignment because arabic texts aligns right
			
			if(LanguageManager.langNames[LanguageManager.loadedLang] == "Arabic")
			{
				GUI.skin.label.alignment = TextAnchor.UpperRight;
			}
			else
			{
				GUI.skin.label.alignment = TextAnchor.UpperLeft;
			}
			
			GUI.skin.label.fontSize = 20;
			
			//show text depending if device has mouse or not
			//we need to separate the actions used to play depending if the device has mouse or touch support
			if(mobilePlatform)
			{
				GUI.Label(new Rect(width * 0.5f - 230 , height * 0.5f - 110, 360, 110), LanguageManager.GetText("GuideRollMobile"));
				GUI.Label(new Rect(width * 0.5f - 230 , height * 0.5f - 25, 360, 110), LanguageManager.GetText("GuideMoveMobile"));
			}
			else
			{
				GUI.Label(new Rect(width * 0.5f - 230 , height * 0.5f - 110, 360, 110), LanguageManager.GetText("GuideRoll"));
				GUI.Label(new Rect(width * 0.5f - 230 , height * 0.5f - 25, 360, 110), LanguageManager.GetText("GuideMove"));
			}
				
				
			GUI.Label(new Rect(width * 0.5f - 230 , height * 0.5f + 75, 360, 110), LanguageManager.GetText("GuideSettings"));
			
			if(LanguageManager.langNames[LanguageManager.loadedLang] == "Arabic")
			{
				GUI.Label(new Rect(width * 0.5f - 230 , height * 0.5f + 180, 360, 100), LanguageManager.GetText("GuideLearn"));
			}
			else
			{
				GUI.Label(new Rect(width * 0.5f - 230 , height * 0.5f + 180, 460, 100), LanguageManager.GetText("GuideLearn"));
			}

			//reset font size and alignment
			GUI.skin.label.fontSize = 0;
			GUI.skin.label.alignment = TextAnchor.UpperLeft;			
		}

	}
	
	void Update()
	{
		//if instructions are being showed and a key is hit then hide the instructions.
		if(showInst && Input.anyKeyDown == true)
		{
			showInst = false;
		}
		
		if(tempChecker != null)
		{
			// The axis value, about -1 to 1 for a keyboard axis, is applied as degrees each frame,
			// so the spin speed follows frame rate.
			testY = Input.GetAxis("Horizontal");
			
			tempChecker.RotateAround(tempChecker.position, tempChecker.up, testY);
		}
		
	}

    /// <summary>
    /// Lays out the children of a point with one-second iTween moves in local space, stacking them
    /// along local z from 0.8; bear-off points use a two-column layout.
    /// </summary>
    public void PointCheckersArrange(Transform point)
    {
        //adjust the distance between checkers
		float increment = 0;
		float rotationY = 0;

		if (point.tag != "BearOff") //this condition is to make re-arrange of checkers on bear off counter.
		{	
			//re-arrange, and only allow one tween per loop
			foreach (Transform aChecker in point)
			{
				//re-arrange following pattern over each point
				if(point.childCount < 6)
				{
					// Fewer than six checkers lie flat 1.5 apart: five sit at z 0.8, 2.3, 3.8, 5.3
					// and 6.8.
					iTween.MoveTo(aChecker.gameObject, iTween.Hash("position", new Vector3(0, 0, 0.8f + increment), "islocal", true, "time", 1.0f));
					rotationY = aChecker.localEulerAngles.y;
					aChecker.eulerAngles = Vector3.zero;
					aChecker.RotateAround(aChecker.position, aChecker.up, rotationY);
	            	increment+=1.5f;
				}
				else
				{
					// Six or more are raised by 0.2 and tilted so they overlap along a bounded
					// length.
					iTween.MoveTo(aChecker.gameObject, iTween.Hash("position", new Vector3(0, 0.2f, 0.8f + increment), "islocal", true, "time", 1.0f));
					// 350 and -350 degrees are a 10 degree tilt one way or the other, chosen by
					// which side of the board the point lies on.
					if (point.position.z > 0)
		            {    
						rotationY = aChecker.localEulerAngles.y;
						aChecker.eulerAngles = new Vector3(350, 0, 0);
	                	aChecker.RotateAround(aChecker.position, aChecker.up, rotationY);
					}
					else
					{
						rotationY = aChecker.localEulerAngles.y;
						aChecker.eulerAngles = new Vector3(-350, 0, 0);
						aChecker.RotateAround(aChecker.position, aChecker.up, rotationY);
					}
					// Spacing of 7/count keeps the stack within 7 units of its first checker: six
					// step about 1.17, fifteen about 0.47.
					increment += 7.0f/point.childCount;
				}
			}
		}
		else//re-arrange, and allow more than one tween per loop
		{	
			//re-arrange following pattern over each point
			for (int i = 0; i < point.childCount; i++)
			{	
				if(point.childCount <= 8)	
				{ 
					// Up to six lie flat 1.4 apart at x -0.8; seven or eight are tilted with
					// spacing 8/count, about 1.14 for seven.
					if(point.childCount < 7 )
					{
						iTween.MoveTo(point.GetChild(i).gameObject, iTween.Hash("position", new Vector3(-0.8f, 0, 0.8f + increment), "islocal", true, "time", 1.0f));
						increment+=1.4f;
					}
					else 
					{
						iTween.MoveTo(point.GetChild(i).gameObject, iTween.Hash("position", new Vector3(-0.8f, 0, 0.8f + increment), "islocal", true, "time", 1.0f));
						if(point.position.z > 0)
						{
							rotationY = point.GetChild(i).localEulerAngles.y;
							point.GetChild(i).eulerAngles = new Vector3(350, 0, 0);
							point.GetChild(i).RotateAround(point.GetChild(i).position, point.GetChild(i).up, rotationY);
						}
						else
						{
							rotationY = point.GetChild(i).localEulerAngles.y;
							point.GetChild(i).eulerAngles = new Vector3(-350, 0, 0);
							point.GetChild(i).RotateAround(point.GetChild(i).position, point.GetChild(i).up, rotationY);
						}
						if(i == 8)
						{
							increment = 0;
						}
						else
						{
							increment += 8.0f/point.childCount;
						}
					}
				}
				else if(point.childCount >= 8 && i >= 8 && point.childCount <= 15)
				{
					// Past eight, only the ninth checker onward moves, into a second column at x
					// 0.8 one unit apart; the first eight keep the positions earlier calls gave
					// them, and counts above fifteen move none.
					iTween.MoveTo(point.GetChild(i).gameObject, iTween.Hash("position", new Vector3(0.8f, 0, 0.8f + increment), "islocal", true, "time", 1.0f));
					if(point.position.z > 0)
					{
						rotationY = point.GetChild(i).localEulerAngles.y;
						point.GetChild(i).eulerAngles = new Vector3(350, 0, 0);
						point.GetChild(i).RotateAround(point.GetChild(i).position, point.GetChild(i).up, rotationY);
					}
					else
					{
						rotationY = point.GetChild(i).localEulerAngles.y;
						point.GetChild(i).eulerAngles = new Vector3(-350, 0, 0);
						point.GetChild(i).RotateAround(point.GetChild(i).position, point.GetChild(i).up, rotationY);
					}
					increment += 1;
				}
			}	
		}
	}
}
