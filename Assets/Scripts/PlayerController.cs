/*
 * Runs a two-player backgammon turn loop on a Unity board. It settles who starts from a single-die
 * roll, works out the legal target points after each roll, lets the human drag the top checker of
 * a point onto a highlighted target, and plays the second player itself when the game mode is 0.
 * Every point is addressed by an index into a per-player order list: board 0–23, bear-off 24 and
 * bar 25 once PlayerStart has run, so each side counts forward in its own direction. CheckPoints
 * or CheckBlotedCheckers fill pointsToPlace after each roll or move, Update and AICheck spend dice
 * faces and pairSum, and NextPlayer is called when both faces reach zero. PlayerStart must run
 * before Update, since it fetches GI and builds both orders.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour {
	
	/// <summary>
	/// Turn-state flags shared by Update, the AI coroutine and the move checks. firstTurn holds
	/// until the opening single-die roll decides a starter, canThrow is true while the next roll is
	/// awaited, canBearOff mirrors CheckBearingOff, and playerHasHittedBlots means the side to move
	/// has checkers on its bar and must enter them first. diceStop is cleared in NextPlayer, and
	/// Update needs it true before it writes the move text.
	/// </summary>
	public bool firstTurn = true,
	diceStop, bearOffLastChecker,
	isAI, canThrow, canBearOff, playerHasHittedBlots;
	/// <summary>
	/// checkForDoubles lets CheckPoints and CheckBlotedCheckers set up a doubles budget only once
	/// per roll: ThrowDices sets it, and each mid-turn recheck clears it first. canStartCoroutine
	/// gates DiceAICheck and is cleared when a turn is passed for lack of moves.
	/// </summary>
	private bool checkForDoubles = true, canStartCoroutine = true;
	/// <summary>
	/// currentPlayer is 0 or 1 and indexes playersStatus. pairSum is the remaining pip budget of a
	/// doubles roll, four times the face at the start (a double 3 gives 12), and each move takes
	/// one face from it.
	/// </summary>
	public int currentPlayer, dicesSum, pairSum;
	/// <summary>
	/// Indices, in the current player's order, of the points the held or next checker may land on.
	/// CheckPoints rebuilds it, or CheckBlotedCheckers while checkers are entering from the bar.
	/// </summary>
	public List<int> pointsToPlace;
    /// <summary>
    /// Source indices paired with each target that die one or die two reaches. Update blinks these
    /// points when nothing is held. A source is added once per reachable target, so it may repeat.
    /// </summary>
    public List<int> diceOneBlinkingPoints;
	public List<int> diceTwoBlinkingPoints;
	/// <summary>
	/// Angular speed fed to Mathf.Sin for the blink; at 1.0 one on/off cycle lasts about 6.28
	/// seconds.
	/// </summary>
	public float pointBlinkSpeed = 1.0f;
	/// <summary>
	/// Index of the point the held checker was picked from, in the current player's numbering; drop
	/// validation adds die faces to it.
	/// </summary>
	public int prevCheckerPoint;
	/// <summary>
	/// Status lines for player 0 and player 1, localized through LanguageManager.
	/// </summary>
	public string[] playersStatus = {string.Empty, string.Empty};
	/// <summary>
	/// Time.time after which Update blanks each player's temporary message on GI, so a message
	/// lasts its rate in seconds.
	/// </summary>
	private float playerOneNextTempMessage,
	playerTwoNextTempMessage;
	private float playerOneNextTempMessageRate = 1.0f,
	playerTwoNextTempMessageRate = 1.0f;
	/// <summary>
	/// Bear-off trays and bars. PlayerStart appends them to the order lists, so bear-off is index
	/// 24 and the bar is index 25.
	/// </summary>
	public Transform currentChecker, lastChecker, player_1_BearOff, player_2_BearOff, playerOneBar, 
	playerTwoBar;
	/// <summary>
	/// Board order lists per player, and the checkers each player has had hit and sent to the bar.
	/// A hit checker is renamed "Blot" while it is listed and renamed back on re-entry, which is
	/// how Update tells which raycast hits can be entered.
	/// </summary>
	public List<Transform> playerOneOrder, playerTwoOrder, playerOneHittedBlots, playerTwoHittedBlots;
	public AudioClip pick, drop, blot;
	public AudioSource pickDropAudio;
	public DiceBehaviour dice_1, dice_2;
	private GameInfo GI;
	/// <summary>
	/// Three material sets indexed by GUISettingss.pointType: normal, blinking source and blinking
	/// target.
	/// </summary>
	public Material[] pointsMaterials, pointsMaterialsOn, pointsMaterialsGo;
	
	/// <summary>
	/// Must run once before the first Update. The inspector supplies playerTwoOrder holding only
	/// the board points, and player one's order is its reverse. With 24 points, the point at player
	/// two's index 0 is player one's index 23, and each PointInfo stores both numbers.
	/// </summary>
	public void PlayerStart(){	
		
		GI = GetComponent<GameInfo>();
		// Copied before any bear-off or bar entry is appended, so the reversal covers board points
		// only.
		playerOneOrder = new List<Transform>(playerTwoOrder);
		playerOneOrder.Reverse();
		
		for(int i = 0; i < playerOneOrder.Count; i++){
			playerOneOrder[i].GetComponent<PointInfo>().player_1_PointNumber = i;
		}
		
		for(int i = 0; i < playerTwoOrder.Count; i++){
			playerTwoOrder[i].GetComponent<PointInfo>().player_2_PointNumber = i;
		}
		
		// Appended after numbering, so bear-off lands at index 24 and the bar at 25, the positions
		// every other method indexes directly.
		playerOneOrder.Add(player_1_BearOff);
		playerTwoOrder.Add(player_2_BearOff);
		playerOneOrder.Add(playerOneBar);
		playerTwoOrder.Add(playerTwoBar);
		playerOneHittedBlots = new List<Transform>();
		playerTwoHittedBlots = new List<Transform>();
		// Both audio sources take the effects volume from GUISettingss.
		GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
		pickDropAudio.volume = GUISettingss.volumeFX;
	}
	
	// Update is called once per frame
	void Update () {
	
		// The ray is built every frame. It is cast only when the mouse is held (all layers) or
		// released with a checker held (layer 8 only).
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		// Temporary messages expire here rather than by coroutine: once Time.time passes the
		// stored deadline, the text is blanked.
		if(Time.time < playerOneNextTempMessage){}
		else GI.playerOneTempMessage = string.Empty;
		
		if(Time.time < playerTwoNextTempMessage){}
		else GI.playerTwoTempMessage = string.Empty;
		
		RaycastHit hit;
		
		// Opening roll: each player throws one die and the higher face starts. The statuses show
		// each die until both have landed.
		if(firstTurn){
			if(!dice_1.firstThrowLaunched)
				playersStatus[0] = LanguageManager.GetText("Single Die Start");
			else playersStatus[0] = LanguageManager.GetText("Throws a") + " " + dice_1.faceSideUp;
				
			if(!dice_2.firstThrowLaunched)
				playersStatus[1] = LanguageManager.GetText("Single Die Start");
			else playersStatus[1] = LanguageManager.GetText("Throws a") + " " + dice_2.faceSideUp;
				
			// Both single dice must have been launched and must have finished their first throw
			// before the starter is decided.
			if(!dice_1.firstThrow && dice_1.firstThrowLaunched &&
			!dice_2.firstThrow && dice_2.firstThrowLaunched){
			
				if(dice_1.faceSideUp != dice_2.faceSideUp){
					if(dice_1.faceSideUp > dice_2.faceSideUp){
						playersStatus[0] = LanguageManager.GetText("Goes First");
						playersStatus[1] = LanguageManager.GetText("Wait Your Turn");
						currentPlayer = 0;
					}else{
						playersStatus[1] = LanguageManager.GetText("Goes First");
						playersStatus[0] = LanguageManager.GetText("Wait Your Turn");
						currentPlayer = 1;
						// In game mode 0, player 1 is the computer, so winning the opening roll
						// hands control to the AI and schedules its first throw.
						if(GUISettingss.gameMode == 0){
							playersStatus[1] = LanguageManager.GetText("Goes First");
							isAI = true;
							StartCoroutine(StartAI());
						}
					}
					firstTurn = false;
					
					// Both dice tween back to their throw positions over 0.25 s, and their faces
					// are zeroed so no stale value counts as a move.
					iTween.MoveTo(dice_1.gameObject, iTween.Hash("position",dice_1.throwPos.position,
					"time",0.25f));
					iTween.MoveTo(dice_2.gameObject, iTween.Hash("position",dice_2.throwPos.position,
					"time",0.25f));
					
					dice_1.faceSideUp = dice_2.faceSideUp = 0;
					
				}else{
					// A tie re-arms both first throws. In game mode 0 the AI die is also allowed
					// to throw again by itself.
					dice_1.firstThrow = dice_2.firstThrow = true;
					if(GUISettingss.gameMode == 0)
						dice_2.AICanThrowFirstTurn = true;
				}
			}
		}else if(!dice_1.isThrown && dice_1.gameObject.transform.position == dice_1.showPos.position &&
		!dice_2.isThrown && dice_2.gameObject.transform.position == dice_2.showPos.position && diceStop){
			
			// After the opening, once both dice rest at their show positions and diceStop is set,
			// the mover's status lists the moves still to play.
			string dicePlayed_1 = string.Empty, dicePlayed_2 = string.Empty;
			if(dice_1.faceSideUp != 0){
				dicePlayed_1 = LanguageManager.GetText("Move") + " " + dice_1.faceSideUp;
			}
			
			// Equal faces are a doubles roll, and pairSum divided by the face gives how many moves
			// remain. For a double 3, CheckPoints sets pairSum to 12, so 12/3 = 4 reads "Move 3,
			// 3, 3 and 3"; after one move, 9/3 = 3 lists the face three times.
			if(dice_1.faceSideUp == dice_2.faceSideUp){
				
				if(pairSum / dice_1.faceSideUp == 4){
					dicePlayed_1 = LanguageManager.GetText("Move") + " " + dice_1.faceSideUp + ", " +
					dice_1.faceSideUp + ", " + dice_1.faceSideUp + " " + LanguageManager.GetText("and") + " " +
					dice_1.faceSideUp;
				}else if(pairSum / dice_1.faceSideUp == 3){
					dicePlayed_1 = LanguageManager.GetText("Move") + " " + dice_1.faceSideUp + ", " +
					dice_1.faceSideUp + " " + LanguageManager.GetText("and") + " " + dice_1.faceSideUp;
				}else if(pairSum / dice_1.faceSideUp == 2){
					dicePlayed_1 = LanguageManager.GetText("Move") + " " + dice_1.faceSideUp + " " +
					LanguageManager.GetText("and") + " " + dice_1.faceSideUp;
				}else if(pairSum / dice_1.faceSideUp == 1){
					dicePlayed_1 = LanguageManager.GetText("Move") + " " + dice_1.faceSideUp;
				}
				dicePlayed_2 = string.Empty;
				
			}else if(dice_2.faceSideUp != 0){
				// Die two joins the text with "and" while die one is still unused, or stands alone
				// once die one has been spent. A roll of 5 and 2 gives "Move 5 and 2", then "Move
				// 2" after the 5 is played.
				if(dice_1.faceSideUp == 0){
					dicePlayed_2 = LanguageManager.GetText("Move") + " " + dice_2.faceSideUp;
				}else{
					dicePlayed_2 = " " + LanguageManager.GetText("and") + " " +
					dice_2.faceSideUp;
				}
			}
			
			if(currentPlayer == 0){
				playersStatus[0] = dicePlayed_1 + dicePlayed_2;
			}else{
				playersStatus[1] = dicePlayed_1 + dicePlayed_2;
			}
			
		}
		
		// On the human's turn, with dice settled, no bar checkers and nothing held, the points
		// that can start a move blink.
		if(!canThrow && !firstTurn && !isAI && !dice_1.isThrown && !dice_2.isThrown
			&& !playerHasHittedBlots && currentChecker == null){
				
			// This is a copy of the order list, but the Transforms are shared, so materials set
			// through it change the real points.
			List<Transform> tempBoardOrder;
				
			if(currentPlayer == 0){
				tempBoardOrder = new List<Transform>(playerOneOrder);
			}else{
				tempBoardOrder = new List<Transform>(playerTwoOrder);
			}
				
			for(int i = 0; i < diceOneBlinkingPoints.Count; i++){
				// Bear-off and bar entries (24 and up) never blink here. The sign of the sine
				// picks the material, giving equal on and off halves.
				if(diceOneBlinkingPoints[i] < 24){
					if(Mathf.Sin(Time.time * pointBlinkSpeed) < 0){
						tempBoardOrder[diceOneBlinkingPoints[i]].GetComponent<Renderer>().material = 
						pointsMaterialsOn[GUISettingss.pointType];
					}else{
						tempBoardOrder[diceOneBlinkingPoints[i]].GetComponent<Renderer>().material = 
						pointsMaterials[GUISettingss.pointType];
					}
				}
			}
			for(int i = 0; i < diceTwoBlinkingPoints.Count; i++){
				if(diceTwoBlinkingPoints[i] < 24){
					if(Mathf.Sin(Time.time * pointBlinkSpeed) < 0){
						tempBoardOrder[diceTwoBlinkingPoints[i]].GetComponent<Renderer>().material = 
						pointsMaterialsOn[GUISettingss.pointType];
					}else{
						tempBoardOrder[diceTwoBlinkingPoints[i]].GetComponent<Renderer>().material = 
						pointsMaterials[GUISettingss.pointType];
					}
				}
			}
			
		}else if(!canThrow && !firstTurn && !isAI && !dice_1.isThrown && !dice_2.isThrown &&
		currentChecker != null){
				
			// While a checker is held, the targets it can reach blink instead.
			List<Transform> tempBoardOrder;
				
			if(currentPlayer == 0){
				tempBoardOrder = new List<Transform>(playerOneOrder);
			}else{
				tempBoardOrder = new List<Transform>(playerTwoOrder);
			}
				
			// Only targets below 25 are drawn, so the bar is never highlighted.
			for(int i = 0; i < pointsToPlace.Count; i++){
				if(pointsToPlace[i] < 25){
					
					// A target blinks if it is one die away from the held checker's point in the
					// mover's numbering, or if it is the entry point (die minus one) while
					// entering from the bar. When bearOffLastChecker is set every listed target
					// blinks, because && binds before || in the last clause.
					if(((pointsToPlace[i] == currentChecker.parent.GetComponent<PointInfo>().player_1_PointNumber + dice_1.faceSideUp ||
					pointsToPlace[i] == currentChecker.parent.GetComponent<PointInfo>().player_1_PointNumber + dice_2.faceSideUp) &&
					currentPlayer == 0) ||
					((pointsToPlace[i] == currentChecker.parent.GetComponent<PointInfo>().player_2_PointNumber + dice_1.faceSideUp ||
					pointsToPlace[i] == currentChecker.parent.GetComponent<PointInfo>().player_2_PointNumber + dice_2.faceSideUp) &&
					currentPlayer == 1) ||
					(playerHasHittedBlots && (pointsToPlace[i] == dice_1.faceSideUp - 1 ||
					pointsToPlace[i] == dice_2.faceSideUp - 1) || bearOffLastChecker)){
						
						// Board targets swap to the target material on the negative half-cycle,
						// except the point the held checker still belongs to. The bear-off tray,
						// index 24, fades its alpha with the absolute sine instead.
						if(pointsToPlace[i] < 24){
							
							if(Mathf.Sin(Time.time * pointBlinkSpeed) < 0){
							
								if((currentPlayer == 0 && currentChecker.parent.GetComponent<PointInfo>().player_1_PointNumber != pointsToPlace[i])
								|| (currentPlayer == 1 && currentChecker.parent.GetComponent<PointInfo>().player_2_PointNumber != pointsToPlace[i])){
								
									tempBoardOrder[pointsToPlace[i]].GetComponent<Renderer>().material = 
									pointsMaterialsGo[GUISettingss.pointType];
									
								}
								
							}else{
							
								tempBoardOrder[pointsToPlace[i]].GetComponent<Renderer>().material = 
								pointsMaterials[GUISettingss.pointType];
							
							}
						}else{
							tempBoardOrder[pointsToPlace[i]].GetComponent<Renderer>().materials[0].color = 
							new Color(1,1,1,Mathf.Abs(Mathf.Sin(Time.time * pointBlinkSpeed)));
						}
					}
				}
			}
			
		}
		
		// Holding the left button picks up and drags a checker, and releasing it drops the
		// checker. Nothing can be grabbed before the dice are rolled (canThrow), during the
		// opening, or on the AI's turn.
		if(Input.GetMouseButton(0) && !canThrow && !firstTurn && !isAI){
			if(Physics.Raycast(ray, out hit, 1000)){
				
				if(hit.transform.name == "Checker" && currentChecker == null && 
				!playerHasHittedBlots){
						
					// Only the top checker, the last child of its point, can be picked.
					if(hit.transform == hit.transform.parent.GetChild(hit.transform.parent.childCount - 1)){
							
						CheckerInfo ci = hit.transform.GetComponent<CheckerInfo>();
						
						// The checker must belong to the mover and must not be flagged reachHome.
						if(!ci.reachHome && ci.playerOwner == currentPlayer){
								
							pickDropAudio.clip = pick;
							// The pick sound plays at a random pitch between 0.9 and 1.2, so
							// repeats differ.
							pickDropAudio.pitch = Random.Range(0.9f, 1.2f);
							pickDropAudio.Play();
								
							currentChecker = ci.transform;
							ci.prevPos = ci.transform.position;
							// Layer 2 is Unity's Ignore Raycast layer, so the dragged checker no
							// longer blocks the rays that follow the cursor and find the drop
							// point.
							ci.gameObject.layer = 2;
								
							if(currentPlayer == 0){
									
								// The source point is saved in the mover's numbering, so the drop
								// can check distance against the dice.
								prevCheckerPoint = hit.transform.parent.GetComponent<PointInfo>().player_1_PointNumber;
									
								// All highlights are cleared: board points get the normal
								// material, and indices 24 and 25 go fully transparent.
								for(int i = 0; i < playerOneOrder.Count; i++){
									if(i < 24){
										playerOneOrder[i].GetComponent<Renderer>().material = 
										pointsMaterials[GUISettingss.pointType];
									}else{
										playerOneOrder[i].GetComponent<Renderer>().materials[0].color = 
										new Color(1,1,1,0);
									}
								}
									
							}else{
								
								prevCheckerPoint = hit.transform.parent.GetComponent<PointInfo>().player_2_PointNumber;
									
								for(int i = 0; i < playerTwoOrder.Count; i++){
									if(i < 24){
										playerTwoOrder[i].GetComponent<Renderer>().material = 
										pointsMaterials[GUISettingss.pointType];
									}else{
										playerTwoOrder[i].GetComponent<Renderer>().materials[0].color = 
										new Color(1,1,1,0);
									}
								}
									
							}
								
						}
						
					}
					
				}else if(hit.transform.name == "Blot" && currentChecker == null && playerHasHittedBlots){
						
					// With checkers on the bar, only those named "Blot" can be picked, so the
					// mover must enter them before touching any other checker. The rest mirrors
					// the branch above.
					if(hit.transform == hit.transform.parent.GetChild(hit.transform.parent.childCount - 1)){
							
						CheckerInfo ci = hit.transform.GetComponent<CheckerInfo>();
						
						if(!ci.reachHome && ci.playerOwner == currentPlayer){
								
							pickDropAudio.clip = pick;
							pickDropAudio.pitch = Random.Range(0.9f, 1.2f);
							pickDropAudio.Play();
								
							currentChecker = ci.transform;
							ci.prevPos = ci.transform.position;
							ci.gameObject.layer = 2;
								
							if(currentPlayer == 0){
									
								prevCheckerPoint = hit.transform.parent.GetComponent<PointInfo>().player_1_PointNumber;
									
								for(int i = 0; i < playerOneOrder.Count; i++){
									if(i < 24){
										playerOneOrder[i].GetComponent<Renderer>().material = 
										pointsMaterials[GUISettingss.pointType];
									}else{
										playerOneOrder[i].GetComponent<Renderer>().materials[0].color = 
										new Color(1,1,1,0);
									}
								}
									
							}else{
								
								prevCheckerPoint = hit.transform.parent.GetComponent<PointInfo>().player_2_PointNumber;
									
								for(int i = 0; i < playerTwoOrder.Count; i++){
									if(i < 24){
										playerTwoOrder[i].GetComponent<Renderer>().material = 
										pointsMaterials[GUISettingss.pointType];
									}else{
										playerTwoOrder[i].GetComponent<Renderer>().materials[0].color = 
										new Color(1,1,1,0);
									}
								}
									
							}
								
						}
						
					}
					
				}
				
			}
	
			// While held, the checker follows the hit point. If nothing was hit, hit.point stays
			// zero and the checker snaps back to where it was picked.
			if(currentChecker != null){
				if(hit.point != Vector3.zero){
					currentChecker.position = hit.point;
				}else{
					currentChecker.position = currentChecker.GetComponent<CheckerInfo>().prevPos;
				}
			}
				
		}else if(currentChecker != null){
			// On release only layer 8 is tested, and the hit object must carry a PointInfo to
			// count as a drop point.
			if(Physics.Raycast(ray, out hit, 1000, 1<<8)){
					
				if(hit.transform.GetComponent<PointInfo>()){
						
					// Each candidate target is tried in turn. The first one that matches the
					// dropped point and the dice ends Update with a return, so the snap-back after
					// the loop runs only when no candidate fit.
					for(int i = 0; i < pointsToPlace.Count; i++){
							
						bool didMove = true;
							
						// Normal move: the dropped point's number in the mover's numbering must be
						// a listed target.
						if(!playerHasHittedBlots){
									
							if((pointsToPlace[i] == hit.transform.GetComponent<PointInfo>().player_1_PointNumber && 
							currentPlayer == 0)
							|| (pointsToPlace[i] == hit.transform.GetComponent<PointInfo>().player_2_PointNumber &&
							currentPlayer == 1)){
									
								// The distance must equal one die exactly. The checker may land on
								// the board (23 or less), or on bear-off (24) only when canBearOff
								// is true. When bearing off the last checker, the distance test is
								// skipped if the held checker is lastChecker and the first listed
								// target, 24, is the dropped point. Example: from 20 with a 4, 20
								// + 4 = 24 is accepted only once all checkers are home.
								if((prevCheckerPoint + dice_1.faceSideUp == pointsToPlace[i] &&
								(prevCheckerPoint + dice_1.faceSideUp <= 23 ||
								(canBearOff && prevCheckerPoint + dice_1.faceSideUp == 24))) 
								||(prevCheckerPoint + dice_2.faceSideUp == pointsToPlace[i] &&
								(prevCheckerPoint + dice_2.faceSideUp <= 23 ||
								(canBearOff && prevCheckerPoint + dice_2.faceSideUp == 24))) 
								|| (bearOffLastChecker && currentChecker == lastChecker &&
								((pointsToPlace[0] == hit.transform.GetComponent<PointInfo>().player_1_PointNumber && 
								currentPlayer == 0)
								|| (pointsToPlace[0] == hit.transform.GetComponent<PointInfo>().player_2_PointNumber &&
								currentPlayer == 1)))){
									
									// Bearing off under the lastChecker rule: a doubles roll takes
									// one face from pairSum; otherwise the larger die is spent, so
									// with 6 on die one and 2 on die two, die one is zeroed.
									if(bearOffLastChecker){
										
										if(dice_1.isDoubleValue && dice_2.isDoubleValue){
											
											pairSum -= dice_1.faceSideUp;
											
											//Last checker in double need bear off
											if(pairSum == 0){
												dice_1.isDoubleValue = dice_2.isDoubleValue = false;
												dice_1.faceSideUp = dice_2.faceSideUp = 0;
											}												
										}else if(dice_1.faceSideUp > dice_2.faceSideUp){	
													
											dice_1.faceSideUp = 0;
													
										}else dice_2.faceSideUp = 0;
										
										didMove = true;
										
									}else if(dice_1.isDoubleValue && dice_2.isDoubleValue){
										
										// With doubles, any single-face step takes one face from
										// pairSum. The faces stay set until pairSum reaches zero,
										// so more moves keep being offered.
										if(prevCheckerPoint + dice_1.faceSideUp == pointsToPlace[i] ||
										prevCheckerPoint + dice_2.faceSideUp == pointsToPlace[i]){
											
											pairSum -= dice_1.faceSideUp;
											
										}else{
											didMove = false;
										}
										
										// Once the budget is gone, both faces and both doubles
										// flags are cleared, which lets the turn end below.
										if(pairSum == 0){
											dice_1.isDoubleValue = dice_2.isDoubleValue = false;
											dice_1.faceSideUp = dice_2.faceSideUp = 0;
										}
										
									}else if(prevCheckerPoint + dice_1.faceSideUp == pointsToPlace[i]){
										
										// On a plain roll the used die is zeroed. If that die
										// alone still carries the doubles flag, its face is
										// restored from faceSideUpAux and the flag is dropped.
										dice_1.faceSideUp = 0;
										if(dice_1.isDoubleValue){
											dice_1.isDoubleValue = false;
											dice_1.faceSideUp = dice_1.faceSideUpAux;
										}
										
									}else if(prevCheckerPoint + dice_2.faceSideUp == pointsToPlace[i]){
										
										dice_2.faceSideUp = 0;
										if(dice_2.isDoubleValue){
											dice_2.isDoubleValue = false;
											dice_2.faceSideUp = dice_2.faceSideUpAux;
										}
										
									}else if(prevCheckerPoint + dice_1.faceSideUp + dice_2.faceSideUp == 
									pointsToPlace[i]){
											
											// Both dice are spent when the drop lands at their
											// combined distance.
											dice_1.faceSideUp = dice_2.faceSideUp = 0;
											
											if(dice_1.isDoubleValue){
												dice_1.isDoubleValue = false;
												dice_1.faceSideUp = dice_1.faceSideUpAux;
											}
											
											if(dice_2.isDoubleValue){
												dice_2.isDoubleValue = false;
												dice_2.faceSideUp = dice_2.faceSideUpAux;
											}
											
									}else{
										
										didMove = false;
									}
									
									if(didMove){
										// A counted move increments GUISettingss.moves, and it
										// hits an opponent blot if the target held exactly one
										// opposing checker.
										GUISettingss.moves++;
										pickDropAudio.clip = drop;
											
										// Hitting: the lone opponent checker is renamed Blot,
										// added to its owner's hit list, reparented to that
										// owner's bar and laid out there. The owner sees a notice
										// for its message rate in seconds.
										if(hit.transform.childCount == 1 && 
										hit.transform.GetChild(0).GetComponent<CheckerInfo>().playerOwner != currentPlayer){
												
											pickDropAudio.clip = blot;
											hit.transform.GetChild(0).name = "Blot";
												
											if(currentPlayer == 0){
												GI.playerTwoTempMessage = LanguageManager.GetText("Checker Hit") + " -";
												playerTwoNextTempMessage = Time.time + playerTwoNextTempMessageRate;
											}else{
												GI.playerOneTempMessage = "- " + LanguageManager.GetText("Checker Hit");
												playerOneNextTempMessage = Time.time + playerOneNextTempMessageRate;
											}
												
											if(currentPlayer == 0){
												playerTwoHittedBlots.Add(hit.transform.GetChild(0));
												hit.transform.GetChild(0).parent = playerTwoBar;
												GI.PointCheckersArrange(playerTwoBar);
											}else{
												playerOneHittedBlots.Add(hit.transform.GetChild(0));
												hit.transform.GetChild(0).parent = playerOneBar;
												GI.PointCheckersArrange(playerOneBar);
											}
										}
										
										pickDropAudio.pitch = Random.Range(0.9f, 1.2f);
										pickDropAudio.Play();
											
										// The old parent is kept so that GI re-lays out both the
										// target and the vacated point.
										Transform tempPoint = currentChecker.parent;
										currentChecker.parent = hit.transform;
										GI.PointCheckersArrange(hit.transform);
										GI.PointCheckersArrange(tempPoint);
											
										// The checker goes back to the Default layer, so it can be
										// raycast and picked again.
										currentChecker.gameObject.layer = 0;
										
										if(currentPlayer == 0){
											// A bear-off count notice shows while fewer than 15
											// checkers are off; 15 is handled as a win below.
											if(currentChecker.parent == playerOneOrder[24] && playerOneOrder[24].childCount < 15){
												GI.playerOneTempMessage = "- " + playerOneOrder[24].childCount + " " + LanguageManager.GetText("Beared Off");
												playerOneNextTempMessage =  Time.time + playerOneNextTempMessageRate;
											}
										}else{
											if(currentChecker.parent == playerTwoOrder[24] && playerTwoOrder[24].childCount < 15){
												GI.playerTwoTempMessage = playerTwoOrder[24].childCount + " " + LanguageManager.GetText("Beared Off") + " -";
												playerTwoNextTempMessage =  Time.time + playerTwoNextTempMessageRate;
											}
										}
										
										currentChecker = null;
											
										// Bearing-off eligibility is refreshed before the targets
										// are recomputed, since the move may have brought the last
										// checker home.
										CheckBearingOff();
											
										// Both faces at zero ends the turn. Otherwise
										// checkForDoubles is cleared so CheckPoints keeps the
										// current pairSum instead of resetting it, and the targets
										// are rebuilt for the dice that remain.
										if(dice_1.faceSideUp + dice_2.faceSideUp == 0){
											NextPlayer();
											dice_1.isDoubleValue = false;
											dice_2.isDoubleValue = false;
											canThrow = true;
										}else{
											checkForDoubles = false;
											CheckPoints();
										}
											
										// With fifteen checkers in the mover's bear-off tray,
										// NextPlayer is called, and its first check declares the
										// winner.
										if(currentPlayer == 0){
											if(playerOneOrder[24].childCount == 15){
												NextPlayer();
											}
										}else{
											if(playerTwoOrder[24].childCount == 15){
												NextPlayer();
											}
										}
											
										// All highlights are reset before returning.
										for(int j = 0; j < playerOneOrder.Count; j++){
											if(j < 24){
												playerOneOrder[j].GetComponent<Renderer>().material = 
												pointsMaterials[GUISettingss.pointType];
											}else{
												playerOneOrder[j].GetComponent<Renderer>().materials[0].color = 
												new Color(1,1,1,0);
											}	
										}
										for(int j = 0; j < playerTwoOrder.Count; j++){
											if(j < 24){
												playerTwoOrder[j].GetComponent<Renderer>().material = 
												pointsMaterials[GUISettingss.pointType];
											}else{
												playerTwoOrder[j].GetComponent<Renderer>().materials[0].color = 
												new Color(1,1,1,0);
											}	
										}
											
										// Returning here skips the snap-back code after the loop.
										return;
									}
								}
							}
									
						}
								
						// Entering from the bar: the targets come from CheckBlotedCheckers and are
						// die minus one.
						if(playerHasHittedBlots){
									
							//This player has some hitted blots, he needs to place some point first
							if((pointsToPlace[i] == hit.transform.GetComponent<PointInfo>().player_1_PointNumber && 
							currentPlayer == 0)
							|| (pointsToPlace[i] == hit.transform.GetComponent<PointInfo>().player_2_PointNumber &&
							currentPlayer == 1)){
									
								pickDropAudio.clip = drop;
								pickDropAudio.pitch = Random.Range(0.9f, 1.2f);
								pickDropAudio.Play();
									
								if(currentPlayer == 0){
									// The entering checker leaves the hit list, and an opponent
									// blot on the entry point is hit exactly as in a normal move.
									playerOneHittedBlots.Remove(currentChecker);
								}else{
									playerTwoHittedBlots.Remove(currentChecker);
								}
									
								if(hit.transform.childCount == 1 && 
								hit.transform.GetChild(0).GetComponent<CheckerInfo>().playerOwner != currentPlayer){

									hit.transform.GetChild(0).name = "Blot";
							
									if(currentPlayer == 0){
										GI.playerTwoTempMessage = LanguageManager.GetText("Checker Hit") + " -";
										playerTwoNextTempMessage = Time.time + playerTwoNextTempMessageRate;
									}else{
										GI.playerOneTempMessage = "- " + LanguageManager.GetText("Checker Hit");
										playerOneNextTempMessage = Time.time + playerOneNextTempMessageRate;
									}
									
									if(currentPlayer == 0){
										playerTwoHittedBlots.Add(hit.transform.GetChild(0));
										hit.transform.GetChild(0).parent = playerTwoBar;
										GI.PointCheckersArrange(playerTwoBar);
									}else{
										playerOneHittedBlots.Add(hit.transform.GetChild(0));
										hit.transform.GetChild(0).parent = playerOneBar;
										GI.PointCheckersArrange(playerOneBar);
									}
								}
										
								// The checker is renamed back to Checker, so it is no longer
								// treated as a bar piece.
								currentChecker.name = "Checker";
								currentChecker.parent = hit.transform;
								GI.PointCheckersArrange(hit.transform);
									
								currentChecker.gameObject.layer = 0;
								currentChecker = null;
									
								// The die is chosen from the entry point: index 2 means a 3 was
								// used, so the die whose face equals target plus one is zeroed. A
								// doubles roll takes one face from pairSum instead.
								if(dice_1.isDoubleValue && dice_2.isDoubleValue){
										
									pairSum -= dice_1.faceSideUp;
												
								}else if(dice_1.faceSideUp == pointsToPlace[i] + 1){
										
									dice_1.faceSideUp = 0;
									
								}else if(dice_2.faceSideUp == pointsToPlace[i] + 1){
										
									dice_2.faceSideUp = 0;
										
								}
									
								// Both faces at zero ends the turn at once; otherwise the targets
								// are rebuilt without resetting the doubles budget.
								if(dice_1.faceSideUp + dice_2.faceSideUp == 0){
									
									NextPlayer();
									dice_1.isDoubleValue = false;
									dice_2.isDoubleValue = false;
									canThrow = true;
									
									return;
								}else{
									checkForDoubles = false;
									CheckPoints();
								}
								CheckBearingOff();
											
								// If the bar is now empty, the flag drops and normal targets are
								// computed. Otherwise the entry targets are rebuilt for the next
								// bar checker.
								if(currentPlayer == 0){
									if(playerOneHittedBlots.Count == 0){
										playerHasHittedBlots = false;
										CheckPoints();
									}else{
										CheckBlotedCheckers();
									}
								}else{
									if(playerTwoHittedBlots.Count == 0){
										playerHasHittedBlots = false;
										CheckPoints();
									}else{
										CheckBlotedCheckers();
									}
								}
									
								for(int j = 0; j < playerOneOrder.Count; j++){
									if(j < 24){
										playerOneOrder[j].GetComponent<Renderer>().material = 
										pointsMaterials[GUISettingss.pointType];
									}else{
										playerOneOrder[j].GetComponent<Renderer>().materials[0].color = 
										new Color(1,1,1,0);
									}	
								}
								for(int j = 0; j < playerTwoOrder.Count; j++){
									if(j < 24){
										playerTwoOrder[j].GetComponent<Renderer>().material = 
										pointsMaterials[GUISettingss.pointType];
									}else{
										playerTwoOrder[j].GetComponent<Renderer>().materials[0].color = 
										new Color(1,1,1,0);
									}	
								}
								
								return;
									
							}
									
						}
					}
				}
			}
						
			// When no candidate matched or the drop missed a point, the highlights are reset and
			// the checker returns to its pick-up position. It goes back to the Default layer and
			// is released.
			for(int j = 0; j < playerOneOrder.Count; j++){
				if(j < 24){
					playerOneOrder[j].GetComponent<Renderer>().material = 
					pointsMaterials[GUISettingss.pointType];
				}else{
					playerOneOrder[j].GetComponent<Renderer>().materials[0].color = 
					new Color(1,1,1,0);
				}	
			}
			for(int j = 0; j < playerTwoOrder.Count; j++){
				if(j < 24){
					playerTwoOrder[j].GetComponent<Renderer>().material = 
					pointsMaterials[GUISettingss.pointType];
				}else{
					playerTwoOrder[j].GetComponent<Renderer>().materials[0].color = 
					new Color(1,1,1,0);
				}	
			}
				
			currentChecker.position = currentChecker.GetComponent<CheckerInfo>().prevPos;
			currentChecker.gameObject.layer = 0;
			currentChecker = null;
		}
			
	}
	
	/// <summary>
	/// After a one-second pause, throws the dice for the AI, player 1.
	/// </summary>
	IEnumerator StartAI(){
		
		yield return new WaitForSeconds(1.0f);
			
		ThrowDices();
		playersStatus[1] = LanguageManager.GetText("Dice Rolling");
		
	}

	/// <summary>
	/// Plays one AI move for player 1 per pass and restarts itself while moves remain. It does
	/// nothing unless both dice have settled, and then waits two seconds. Moves are searched in
	/// playerTwoOrder in a fixed priority: hit a lone opponent checker, cover a lone own checker,
	/// stack on any own point, move to an empty point, then bear off lastChecker. With bar checkers
	/// it enters instead, preferring a hit.
	/// </summary>
	public IEnumerator AICheck(){
		
		if(!dice_1.isThrown && !dice_2.isThrown){
			
			yield return new WaitForSeconds(2.0f);
		
			bool didMove = false;
				
			if(!playerHasHittedBlots){
		
				// Hit search: the loop bound Count - 1 leaves out the bar at index 25. A point
				// with exactly one player-0 checker is hit from the point one die behind it, if
				// that point's bottom checker is the AI's.
				for(int i = 0; i < playerTwoOrder.Count - 1; i++){
					if(playerTwoOrder[i].childCount == 1 && 
					(playerTwoOrder[i].GetChild(0).GetComponent<CheckerInfo>().playerOwner == 0)){
						// Example: with a 4, a lone opponent on index 10 is hit from index 6. The
						// top checker of the source is moved, and the die must still be unused
						// (above 0).
						if(i - dice_1.faceSideUp >= 0 && dice_1.faceSideUp > 0 &&
						playerTwoOrder[i - dice_1.faceSideUp].childCount > 0 &&
						playerTwoOrder[i - dice_1.faceSideUp].GetChild(0).GetComponent<CheckerInfo>().playerOwner == 1){
							
							pickDropAudio.clip = blot;
							pickDropAudio.pitch = Random.Range(0.9f, 1.2f);
							pickDropAudio.Play();
							
							// The hit checker is renamed Blot, listed for player 0 and moved to
							// player 0's bar before the AI checker takes its place.
							playerTwoOrder[i].GetChild(0).name = "Blot";
							playerOneHittedBlots.Add(playerTwoOrder[i].GetChild(0));
							playerTwoOrder[i].GetChild(0).parent = playerOneBar;
							GI.PointCheckersArrange(playerOneBar);
							
							playerTwoOrder[i - dice_1.faceSideUp].GetChild(playerTwoOrder[i - dice_1.faceSideUp].childCount - 1).parent =
							playerTwoOrder[i];
							GI.PointCheckersArrange(playerTwoOrder[i]);
							GI.PointCheckersArrange(playerTwoOrder[i - dice_1.faceSideUp]);
							
							GI.playerOneTempMessage = "- " + LanguageManager.GetText("Checker Hit");
							playerOneNextTempMessage = Time.time + playerOneNextTempMessageRate;
							
							// pairSum above zero means doubles are in play: one face is taken from
							// the budget, and checkForDoubles is cleared so the later recheck does
							// not restart it. Otherwise the die used is zeroed.
							if(pairSum > 0){
								
								checkForDoubles = false;
								pairSum -= dice_1.faceSideUp;
								
							}else{
								dice_1.faceSideUp = 0;
							}
								
							Debug.Log("Steal checker in " + playerTwoOrder[i].name + " using " + playerTwoOrder[i - dice_1.faceSideUp].name);
							didMove = true;
							break;
							
						}else if(i - dice_2.faceSideUp >= 0 && dice_2.faceSideUp > 0 &&
						playerTwoOrder[i - dice_2.faceSideUp].childCount > 0 &&
						playerTwoOrder[i - dice_2.faceSideUp].GetChild(0).GetComponent<CheckerInfo>().playerOwner == 1){
							
							pickDropAudio.clip = blot;
							pickDropAudio.pitch = Random.Range(0.9f, 1.2f);
							pickDropAudio.Play();
							
							playerTwoOrder[i].GetChild(0).name = "Blot";
							playerOneHittedBlots.Add(playerTwoOrder[i].GetChild(0));
							playerTwoOrder[i].GetChild(0).parent = playerOneBar;
							GI.PointCheckersArrange(playerOneBar);
							
							playerTwoOrder[i - dice_2.faceSideUp].GetChild(playerTwoOrder[i - dice_2.faceSideUp].childCount - 1).parent =
							playerTwoOrder[i];
							GI.PointCheckersArrange(playerTwoOrder[i]);
							GI.PointCheckersArrange(playerTwoOrder[i - dice_2.faceSideUp]);
							
							GI.playerOneTempMessage = "- " + LanguageManager.GetText("Checker Hit");
							playerOneNextTempMessage = Time.time + playerOneNextTempMessageRate;
							
							if(pairSum > 0){
								
								checkForDoubles = false;
								pairSum -= dice_2.faceSideUp;
								
							}else{
								dice_2.faceSideUp = 0;
							}
							
							Debug.Log("Steal checker in " + playerTwoOrder[i].name + " using " + playerTwoOrder[i - dice_2.faceSideUp].name);
							didMove = true;
							break;
						}
					}
				}
			
				// Cover search: a point holding exactly one AI checker is joined from one die
				// behind. With 26 entries, the last index tried is 24 when canBearOff is true and
				// 23 otherwise, so bear-off is a target only when allowed.
				if(!didMove){
				
					for(int i = 0; i < playerTwoOrder.Count - (canBearOff ? 1 : 2); i++){
						if(playerTwoOrder[i].childCount == 1 && 
						(playerTwoOrder[i].GetChild(0).GetComponent<CheckerInfo>().playerOwner == 1)){
							if(i - dice_1.faceSideUp >= 0 && dice_1.faceSideUp > 0 &&
							playerTwoOrder[i - dice_1.faceSideUp].childCount > 0 &&
							playerTwoOrder[i - dice_1.faceSideUp].GetChild(0).GetComponent<CheckerInfo>().playerOwner == 1){
								
								pickDropAudio.clip = pick;
								pickDropAudio.pitch = Random.Range(0.9f, 1.2f);
								pickDropAudio.Play();
								// The drop sound follows the pick sound half a second later.
								StartCoroutine(AIDropAudioPlay(false));
								
								playerTwoOrder[i - dice_1.faceSideUp].GetChild(playerTwoOrder[i - dice_1.faceSideUp].childCount - 1).parent =
								playerTwoOrder[i];
								GI.PointCheckersArrange(playerTwoOrder[i]);
								GI.PointCheckersArrange(playerTwoOrder[i - dice_1.faceSideUp]);
								
								// A landing on index 24 is a bear-off and shows the running count.
								if(i == 24 && playerTwoOrder[i].childCount < 15){
									GI.playerTwoTempMessage = playerTwoOrder[24].childCount + " " + LanguageManager.GetText("Beared Off") + " -";
									playerTwoNextTempMessage =  Time.time + playerTwoNextTempMessageRate;
								}
								
								if(pairSum > 0){
									
									checkForDoubles = false;
									pairSum -= dice_1.faceSideUp;
									
								}else{
									dice_1.faceSideUp = 0;
								}
								
								Debug.Log("Help checker in " + playerTwoOrder[i].name + " using " + playerTwoOrder[i - dice_1.faceSideUp].name);
								didMove = true;
								break;
								
							}else if(i - dice_2.faceSideUp >= 0 && dice_2.faceSideUp > 0 &&
							playerTwoOrder[i - dice_2.faceSideUp].childCount > 0 &&
							playerTwoOrder[i - dice_2.faceSideUp].GetChild(0).GetComponent<CheckerInfo>().playerOwner == 1){
								
								pickDropAudio.clip = pick;
								pickDropAudio.pitch = Random.Range(0.9f, 1.2f);
								pickDropAudio.Play();
								StartCoroutine(AIDropAudioPlay(false));
								
								playerTwoOrder[i - dice_2.faceSideUp].GetChild(playerTwoOrder[i - dice_2.faceSideUp].childCount - 1).parent =
								playerTwoOrder[i];
								GI.PointCheckersArrange(playerTwoOrder[i]);
								GI.PointCheckersArrange(playerTwoOrder[i - dice_2.faceSideUp]);
								
								if(i == 24 && playerTwoOrder[i].childCount < 15){
									GI.playerTwoTempMessage = playerTwoOrder[24].childCount + " " + LanguageManager.GetText("Beared Off") + " -";
									playerTwoNextTempMessage =  Time.time + playerTwoNextTempMessageRate;
								}
									
								if(pairSum > 0){
									
									checkForDoubles = false;
									pairSum -= dice_2.faceSideUp;
									
								}else{
									dice_2.faceSideUp = 0;
								}
								
								Debug.Log("Help checker in " + playerTwoOrder[i].name + " using " + playerTwoOrder[i - dice_2.faceSideUp].name);
								didMove = true;
								break;
								
							}
						}
					}
				}
					
				// Stack search: any point whose bottom checker is the AI's, tried from index 0
				// upward, takes a checker from one die behind.
				if(!didMove){
				
					for(int i = 0; i < playerTwoOrder.Count - (canBearOff ? 1 : 2); i++){
						if(playerTwoOrder[i].childCount > 0 &&
						playerTwoOrder[i].GetChild(0).GetComponent<CheckerInfo>().playerOwner == 1){
							if(i - dice_1.faceSideUp >= 0 && dice_1.faceSideUp > 0 &&
							playerTwoOrder[i - dice_1.faceSideUp].childCount > 0 &&
							playerTwoOrder[i - dice_1.faceSideUp].GetChild(0).GetComponent<CheckerInfo>().playerOwner == 1){
								
								pickDropAudio.clip = pick;
								pickDropAudio.pitch = Random.Range(0.9f, 1.2f);
								pickDropAudio.Play();
								StartCoroutine(AIDropAudioPlay(false));
								
								playerTwoOrder[i - dice_1.faceSideUp].GetChild(playerTwoOrder[i - dice_1.faceSideUp].childCount - 1).parent =
								playerTwoOrder[i];
								GI.PointCheckersArrange(playerTwoOrder[i]);
								GI.PointCheckersArrange(playerTwoOrder[i - dice_1.faceSideUp]);
								
								if(i == 24 && playerTwoOrder[i].childCount < 15){
									GI.playerTwoTempMessage = playerTwoOrder[24].childCount + " " + LanguageManager.GetText("Beared Off") + " -";
									playerTwoNextTempMessage =  Time.time + playerTwoNextTempMessageRate;
								}
								
								if(pairSum > 0){
									
									checkForDoubles = false;
									pairSum -= dice_1.faceSideUp;
									
								}else{
									dice_1.faceSideUp = 0;
								}
								
								didMove = true;
								break;
								
							}else if(i - dice_2.faceSideUp >= 0 && dice_2.faceSideUp > 0 &&
							playerTwoOrder[i - dice_2.faceSideUp].childCount > 0 &&
							playerTwoOrder[i - dice_2.faceSideUp].GetChild(0).GetComponent<CheckerInfo>().playerOwner == 1){
								
								pickDropAudio.clip = pick;
								pickDropAudio.pitch = Random.Range(0.9f, 1.2f);
								pickDropAudio.Play();
								StartCoroutine(AIDropAudioPlay(false));
								
								playerTwoOrder[i - dice_2.faceSideUp].GetChild(playerTwoOrder[i - dice_2.faceSideUp].childCount - 1).parent =
								playerTwoOrder[i];
								GI.PointCheckersArrange(playerTwoOrder[i]);
								GI.PointCheckersArrange(playerTwoOrder[i - dice_2.faceSideUp]);
								
								if(i == 24 && playerTwoOrder[i].childCount < 15){
									GI.playerTwoTempMessage = playerTwoOrder[24].childCount + " " + LanguageManager.GetText("Beared Off") + " -";
									playerTwoNextTempMessage =  Time.time + playerTwoNextTempMessageRate;
								}
									
								if(pairSum > 0){
									
									checkForDoubles = false;
									pairSum -= dice_2.faceSideUp;
									
								}else{
									dice_2.faceSideUp = 0;
								}
								
								didMove = true;
								break;
								
							}
						}
					}
				}
					
				if(!didMove){
				
					// Empty-point search, with the same bounds and die handling as above.
					for(int i = 0; i < playerTwoOrder.Count - (canBearOff ? 1 : 2); i++){
						if(playerTwoOrder[i].childCount == 0){
							if(i - dice_1.faceSideUp >= 0 && dice_1.faceSideUp > 0 &&
							playerTwoOrder[i - dice_1.faceSideUp].childCount > 0 &&
							playerTwoOrder[i - dice_1.faceSideUp].GetChild(0).GetComponent<CheckerInfo>().playerOwner == 1){
								
								pickDropAudio.clip = pick;
								pickDropAudio.pitch = Random.Range(0.9f, 1.2f);
								pickDropAudio.Play();
								StartCoroutine(AIDropAudioPlay(false));
								
								playerTwoOrder[i - dice_1.faceSideUp].GetChild(playerTwoOrder[i - dice_1.faceSideUp].childCount - 1).parent =
								playerTwoOrder[i];
								GI.PointCheckersArrange(playerTwoOrder[i]);
								GI.PointCheckersArrange(playerTwoOrder[i - dice_1.faceSideUp]);
								
								if(i == 24  && playerTwoOrder[i].childCount < 15){
									GI.playerTwoTempMessage = playerTwoOrder[24].childCount + " " + LanguageManager.GetText("Beared Off") + " -";
									playerTwoNextTempMessage =  Time.time + playerTwoNextTempMessageRate;
								}
								
								if(pairSum > 0){
									
									checkForDoubles = false;
									pairSum -= dice_1.faceSideUp;
									
								}else{
									dice_1.faceSideUp = 0;
								}
								
								didMove = true;
								
								break;
								
							}else if(i - dice_2.faceSideUp >= 0 && dice_2.faceSideUp > 0 &&
							playerTwoOrder[i - dice_2.faceSideUp].childCount > 0 &&
							playerTwoOrder[i - dice_2.faceSideUp].GetChild(0).GetComponent<CheckerInfo>().playerOwner == 1){
								
								pickDropAudio.clip = pick;
								pickDropAudio.pitch = Random.Range(0.9f, 1.2f);
								pickDropAudio.Play();
								StartCoroutine(AIDropAudioPlay(false));
								
								playerTwoOrder[i - dice_2.faceSideUp].GetChild(playerTwoOrder[i - dice_2.faceSideUp].childCount - 1).parent =
								playerTwoOrder[i];
								GI.PointCheckersArrange(playerTwoOrder[i]);
								GI.PointCheckersArrange(playerTwoOrder[i - dice_2.faceSideUp]);
								
								if(i == 24 && playerTwoOrder[i].childCount < 15){
									GI.playerTwoTempMessage = playerTwoOrder[24].childCount + " " + LanguageManager.GetText("Beared Off") + " -";
									playerTwoNextTempMessage =  Time.time + playerTwoNextTempMessageRate;
								}
								
								if(pairSum > 0){
									
									checkForDoubles = false;
									pairSum -= dice_2.faceSideUp;
									
								}else{
									dice_2.faceSideUp = 0;
								}
								
								didMove = true;
								break;
							}
						}
					}
					
					// If nothing else moved and CheckPoints chose a lastChecker, that checker is
					// borne off directly, spending the dice the same way the human bear-off does.
					if(!didMove && lastChecker != null){
						Transform tempPoint = lastChecker.parent;

						pickDropAudio.clip = pick;
						pickDropAudio.pitch = Random.Range(0.9f, 1.2f);
						pickDropAudio.Play();
						StartCoroutine(AIDropAudioPlay(false));
					
						checkForDoubles = false;
						lastChecker.parent = playerTwoOrder[24];
						GI.PointCheckersArrange(tempPoint);
						GI.PointCheckersArrange(lastChecker.parent);
						
						if(playerTwoOrder[24].childCount < 15){
							GI.playerTwoTempMessage = playerTwoOrder[24].childCount + " " + LanguageManager.GetText("Beared Off") + " -";
							playerTwoNextTempMessage =  Time.time + playerTwoNextTempMessageRate;
						}
							
						if(dice_1.isDoubleValue && dice_2.isDoubleValue){
											
							pairSum -= dice_1.faceSideUp;
												
							//Last checker in double need bear off
							if(pairSum == 0){
								dice_1.isDoubleValue = dice_2.isDoubleValue = false;
								dice_1.faceSideUp = dice_2.faceSideUp = 0;
							}												
						}else if(dice_1.faceSideUp > dice_2.faceSideUp){	
														
							dice_1.faceSideUp = 0;
														
						}else dice_2.faceSideUp = 0;
						
					}
				}

			}else{ //Player has hitted blots
					
				// Bar entry: pointsToPlace holds die-minus-one indices from CheckBlotedCheckers. A
				// target with a single player-0 checker is hit first; the AI checker comes off the
				// top of its bar at index 25 and is renamed Checker.
				for(int i = 0; i < pointsToPlace.Count; i++){
						
					if(playerTwoOrder[pointsToPlace[i]].childCount == 1){
							
						if(dice_1.faceSideUp > 0 && //We have the dice
						playerTwoOrder[pointsToPlace[i]].GetChild(0).GetComponent<CheckerInfo>().playerOwner == 0 && //This checker is a blot
						dice_1.faceSideUp - 1 == playerTwoOrder[pointsToPlace[i]].GetComponent<PointInfo>().player_2_PointNumber){ //Point can be hitted
								
							pickDropAudio.clip = blot;
							pickDropAudio.pitch = Random.Range(0.9f, 1.2f);
							pickDropAudio.Play();
							StartCoroutine(AIDropAudioPlay(false));
							
							// The bar's top checker leaves the hit list before it is moved.
							playerTwoHittedBlots.Remove(playerTwoBar.GetChild(playerTwoBar.childCount - 1));
								
							playerTwoOrder[pointsToPlace[i]].GetChild(0).name = "Blot";
							playerOneHittedBlots.Add(playerTwoOrder[pointsToPlace[i]].GetChild(0));
							playerTwoOrder[pointsToPlace[i]].GetChild(0).parent = playerOneBar;
							GI.PointCheckersArrange(playerOneBar);
								
							playerTwoOrder[25].GetChild(playerTwoOrder[25].childCount - 1).name = "Checker";
							playerTwoOrder[25].GetChild(playerTwoOrder[25].childCount - 1).parent =
							playerTwoOrder[pointsToPlace[i]];
							GI.PointCheckersArrange(playerTwoOrder[pointsToPlace[i]]);
								
							GI.playerOneTempMessage = "- " + LanguageManager.GetText("Checker Hit");
							playerOneNextTempMessage = Time.time + playerOneNextTempMessageRate;
							
							if(dice_1.isDoubleValue && dice_2.isDoubleValue){										
							pairSum -= dice_1.faceSideUp;
							checkForDoubles = false;
							}else dice_1.faceSideUp = 0;
								
							didMove = true;
							
							break;
								
						}else if(dice_2.faceSideUp > 0 && //We have the dice
						playerTwoOrder[pointsToPlace[i]].GetChild(0).GetComponent<CheckerInfo>().playerOwner == 0 && //This checker is a blot
						dice_2.faceSideUp - 1 == playerTwoOrder[pointsToPlace[i]].GetComponent<PointInfo>().player_2_PointNumber){ //Point can be hitted
								
							pickDropAudio.clip = blot;
							pickDropAudio.pitch = Random.Range(0.9f, 1.2f);
							pickDropAudio.Play();
							StartCoroutine(AIDropAudioPlay(false));
							
							playerTwoHittedBlots.Remove(playerTwoBar.GetChild(playerTwoBar.childCount - 1));
								
							playerTwoOrder[pointsToPlace[i]].GetChild(0).name = "Blot";
							playerOneHittedBlots.Add(playerTwoOrder[pointsToPlace[i]].GetChild(0));
							playerTwoOrder[pointsToPlace[i]].GetChild(0).parent = playerOneBar;
							GI.PointCheckersArrange(playerOneBar);
								
							playerTwoOrder[25].GetChild(playerTwoOrder[25].childCount - 1).name = "Checker";
							playerTwoOrder[25].GetChild(playerTwoOrder[25].childCount - 1).parent =
							playerTwoOrder[pointsToPlace[i]];
							GI.PointCheckersArrange(playerTwoOrder[pointsToPlace[i]]);
								
							GI.playerOneTempMessage = "- " + LanguageManager.GetText("Checker Hit");
							playerOneNextTempMessage = Time.time + playerOneNextTempMessageRate;
							
							if(dice_1.isDoubleValue && dice_2.isDoubleValue){										
							pairSum -= dice_2.faceSideUp;
							checkForDoubles = false;
							}else dice_2.faceSideUp = 0;
								
							didMove = true;
							
							break;
								
						}
							
					}
				}
					
				if(!didMove){
					
					// When no hit is possible, the AI enters on an empty point or one already
					// holding AI checkers, trying die one before die two for each target.
					for(int i = 0; i < pointsToPlace.Count; i++){
							
						if(dice_1.faceSideUp > 0){
									
							if( //This is empty and it's what we need
								(playerTwoOrder[pointsToPlace[i]].childCount == 0 &&
								dice_1.faceSideUp - 1 == playerTwoOrder[pointsToPlace[i]].GetComponent<PointInfo>().player_2_PointNumber) ||
								//This has one of our checkers and it's what we need
								(playerTwoOrder[pointsToPlace[i]].childCount > 0 &&
								playerTwoOrder[pointsToPlace[i]].GetChild(0).GetComponent<CheckerInfo>().playerOwner == 1 && 
								dice_1.faceSideUp - 1 == playerTwoOrder[pointsToPlace[i]].GetComponent<PointInfo>().player_2_PointNumber)
								){
									
								pickDropAudio.clip = pick;
								pickDropAudio.pitch = Random.Range(0.9f, 1.2f);
								pickDropAudio.Play();
								StartCoroutine(AIDropAudioPlay(false));
								
								playerTwoHittedBlots.Remove(playerTwoBar.GetChild(playerTwoBar.childCount - 1));
								playerTwoBar.GetChild(playerTwoBar.childCount - 1).name = "Checker";
								playerTwoBar.GetChild(playerTwoBar.childCount - 1).parent = playerTwoOrder[pointsToPlace[i]];
								GI.PointCheckersArrange(playerTwoOrder[pointsToPlace[i]]);
									
								if(dice_1.isDoubleValue && dice_2.isDoubleValue){										
								pairSum -= dice_1.faceSideUp;
								checkForDoubles = false;
								}else dice_1.faceSideUp = 0;
									
								break;
									
							}
								
						}
							
						if(dice_2.faceSideUp > 0){
									
							if( //This is empty and it's what we need
								(playerTwoOrder[pointsToPlace[i]].childCount == 0 &&
								dice_2.faceSideUp - 1 == playerTwoOrder[pointsToPlace[i]].GetComponent<PointInfo>().player_2_PointNumber) ||
								//This has one of our checkers and it's what we need
								(playerTwoOrder[pointsToPlace[i]].childCount > 0 &&
								playerTwoOrder[pointsToPlace[i]].GetChild(0).GetComponent<CheckerInfo>().playerOwner == 1 && 
								dice_2.faceSideUp - 1 == playerTwoOrder[pointsToPlace[i]].GetComponent<PointInfo>().player_2_PointNumber)
								){
									
								pickDropAudio.clip = pick;
								pickDropAudio.pitch = Random.Range(0.9f, 1.2f);
								pickDropAudio.Play();
								StartCoroutine(AIDropAudioPlay(false));
								
								playerTwoHittedBlots.Remove(playerTwoBar.GetChild(playerTwoBar.childCount - 1));
								playerTwoBar.GetChild(playerTwoBar.childCount - 1).name = "Checker";
								playerTwoBar.GetChild(playerTwoBar.childCount - 1).parent = playerTwoOrder[pointsToPlace[i]];
								GI.PointCheckersArrange(playerTwoOrder[pointsToPlace[i]]);
								
								if(dice_1.isDoubleValue && dice_2.isDoubleValue){										
									pairSum -= dice_2.faceSideUp;
									checkForDoubles = false;
								}else dice_2.faceSideUp = 0;

								break;
									
							}
								
						}
					}
				}
					
			}
			
			// With all fifteen AI checkers off, NextPlayer declares the result and this pass ends.
			if(playerTwoOrder[24].childCount == 15){
				
				NextPlayer();
				yield break;
				
			}
			
			// A used-up doubles budget zeroes both faces, so the turn-end test below sees it.
			if(dice_1.isDoubleValue && dice_2.isDoubleValue && pairSum == 0){
				dice_1.faceSideUp = dice_2.faceSideUp = 0;
			}
				
			// Turn over: control passes back to the human.
			if(dice_1.faceSideUp + dice_2.faceSideUp == 0 && pairSum == 0){
				
				isAI = false;
				canThrow = true;
				NextPlayer();
				
			}else{
					
				// Otherwise the targets are recomputed for the remaining dice. CheckPoints or
				// CheckBlotedCheckers pass the turn themselves when nothing fits and leave
				// pointsToPlace empty, so the coroutine restarts only while a move exists.
				if(playerTwoHittedBlots.Count == 0){
					playerHasHittedBlots = false;
					CheckBearingOff();
					CheckPoints();
				}else{
					CheckBlotedCheckers();
				}
					
				if(pointsToPlace.Count != 0)
					StartCoroutine(AICheck());
				
			}
		}

	}

	/// <summary>
	/// Ends the current turn. It clears per-turn dice state and declares a winner if either
	/// bear-off tray holds 15 checkers. Otherwise it hands the turn over, saves the position and
	/// sends the dice back to their throw positions.
	/// </summary>
	public void NextPlayer(){
		
	    diceStop = false;
		dice_1.isDoubleValue = false;
		dice_2.isDoubleValue = false;
		pairSum = 0;
		bearOffLastChecker = false;
		lastChecker = null;
		
		// A win plays this object's AudioSource, sets GI.gameOver and stores an empty string under
		// CurrentState. The turn does not switch, and SaveCheckers is not called.
		if(player_1_BearOff.childCount == 15){
			playersStatus[0] = LanguageManager.GetText("Winner");
			playersStatus[1] = LanguageManager.GetText("Loser");
			GetComponent<AudioSource>().Play();
			GI.gameOver = true;
			GUISettingss.gameChain = string.Empty;
			PlayerPrefs.SetString("CurrentState", GUISettingss.gameChain);
		}else if(player_2_BearOff.childCount == 15){
			playersStatus[0] = LanguageManager.GetText("Loser");
			playersStatus[1] = LanguageManager.GetText("Winner");
			GetComponent<AudioSource>().Play();
			GI.gameOver = true;
			GUISettingss.gameChain = string.Empty;
			PlayerPrefs.SetString("CurrentState", GUISettingss.gameChain);
		}else{
		
		if(currentPlayer == 0){
			
			currentPlayer = 1;
			playersStatus[0] = LanguageManager.GetText("Wait for turn");
			playersStatus[1] = LanguageManager.GetText("Throw dice");
			
			// The incoming player must enter first if any of its checkers are on the bar.
			if(playerTwoHittedBlots.Count > 0){
				playerHasHittedBlots = true;
			}else{
				playerHasHittedBlots = false;
			}
			
			// In game mode 0, player 1 is always the AI and starts throwing after StartAI's delay.
			if(GUISettingss.gameMode == 0){
				isAI = true;
				StartCoroutine(StartAI());
			}
				
		}else{
			
			playersStatus[0] = LanguageManager.GetText("Throw dice");
			playersStatus[1] = LanguageManager.GetText("Wait for turn");
			currentPlayer = 0;
			isAI = false;
			
			if(playerOneHittedBlots.Count > 0){
				playerHasHittedBlots = true;
			}else{
				playerHasHittedBlots = false;
			}			
				
		}
		// The position is saved at every turn change.
		SaveCheckers();
			
		// canTween is cleared before the dice tween back to their throw positions over 0.25 s.
		dice_1.canTween = false;
		dice_2.canTween = false;
				
		iTween.MoveTo(dice_1.gameObject, iTween.Hash("position",dice_1.throwPos.position,
		"time",0.25f));
		iTween.MoveTo(dice_2.gameObject, iTween.Hash("position",dice_2.throwPos.position,
		"time",0.25f));
		
		// canBearOff is computed for the player about to move.
		CheckBearingOff();
		
		}
		
	}

	/// <summary>
	/// Starts a fresh roll: the new roll may set up doubles again, and DiceAICheck is allowed to
	/// start the AI. The camera's arrival flags for both dice are cleared before their throw forces
	/// are applied.
	/// </summary>
	public void ThrowDices(){

		canThrow = false;
		checkForDoubles = true;
		canStartCoroutine = true;
		
		Camera.main.GetComponent<CameraControl>().dice_1_Arrived = false;
		Camera.main.GetComponent<CameraControl>().dice_2_Arrived = false;
			
		dice_1.canTween = true;
		dice_2.canTween = true;
			
		dice_1.ThrowForces();
		dice_2.ThrowForces();
			
	}

	/// <summary>
	/// Sets canBearOff for currentPlayer: it is true only if every checker tagged Checker and owned
	/// by that player sits at index 18 or higher in the owner's numbering. Example: one checker on
	/// 17 makes it false. The search uses the tag, so checkers renamed Blot still count.
	/// </summary>
	void CheckBearingOff(){

		List<GameObject> checkers = new List<GameObject>();
		GameObject[] checkersArray = GameObject.FindGameObjectsWithTag("Checker");
		
		foreach(GameObject item in checkersArray){
			if(item.GetComponent<CheckerInfo>().playerOwner == currentPlayer){
				checkers.Add(item);
			}
		}
		
		foreach(GameObject checker in checkers){
			if(currentPlayer == 0){
				if(checker.transform.parent.GetComponent<PointInfo>().player_1_PointNumber <= 17){
					canBearOff = false;
					return;
				}
			}else{
				if(checker.transform.parent.GetComponent<PointInfo>().player_2_PointNumber <= 17){
					canBearOff = false;
					return;
				}
			}
		}
		
		canBearOff = true;
		
	}

	/// <summary>
	/// Rebuilds pointsToPlace and the blinking-source lists for the current roll, or passes the
	/// turn when nothing can move. It does nothing during the opening roll or while a die is still
	/// in the air.
	/// </summary>
	public void CheckPoints(){

		if(firstTurn) return;
		
		dicesSum = dice_1.faceSideUp + dice_2.faceSideUp;
			
		if(!dice_1.isThrown && !dice_2.isThrown){

			// A doubles budget of four moves is set only when checkForDoubles allows it: a double
			// 5 gives (5+5)*2 = 20.
			if(dice_1.faceSideUp == dice_2.faceSideUp && checkForDoubles){
				dice_1.isDoubleValue = dice_2.isDoubleValue = true;
				pairSum = (dice_1.faceSideUp + dice_2.faceSideUp) * 2;
			}
			
			// The lists are cleared and then replaced by new ones, so anything still holding the
			// old lists sees them empty.
			pointsToPlace.Clear();
			diceOneBlinkingPoints.Clear();
			diceTwoBlinkingPoints.Clear();

			pointsToPlace = new List<int>();
			diceOneBlinkingPoints = new List<int>();
			diceTwoBlinkingPoints = new List<int>();
					
			List<Transform> currentPlayerOrder;
				
			if(currentPlayer == 0) currentPlayerOrder = playerOneOrder;
			else currentPlayerOrder = playerTwoOrder;
				
			List<int> withoutCheckers = new List<int>();
			List<int> oppCheckers = new List<int>();
			List<int> curCheckers = new List<int>();
				
			// Every entry, including bear-off and bar, is classed as empty, held by the mover or
			// held by the opponent, according to the owner of its bottom checker.
			for(int i = 0; i < currentPlayerOrder.Count; i++){
					
				if(currentPlayerOrder[i].transform.childCount > 0){
						
					if(currentPlayerOrder[i].transform.GetChild(0).GetComponent<CheckerInfo>().playerOwner == currentPlayer){
						curCheckers.Add(i);
					}else{
						oppCheckers.Add(i);
					}
						
				}else{
					withoutCheckers.Add(i);
				}
					
			}
				
			// From each own point, a die can reach an empty point, an opponent point with exactly
			// one checker, or another own point. Targets must be below 24, or below 25 when
			// bearing off is allowed, so a bear-off needs the exact distance. Example: an own
			// checker at 3, die one showing 4 and index 7 empty adds 7 to pointsToPlace and 3 to
			// diceOneBlinkingPoints.
			foreach(int curPlayerTurn in curCheckers){

				foreach(int curPlayerTarget in withoutCheckers){
						
					if(curPlayerTarget < 25 && canBearOff || 
					curPlayerTarget < 24 && !canBearOff
					){
							
						if(dice_1.faceSideUp > 0 && curPlayerTurn + dice_1.faceSideUp == curPlayerTarget ){
								
							pointsToPlace.Add(curPlayerTarget);
							diceOneBlinkingPoints.Add(curPlayerTarget - dice_1.faceSideUp);
						}
						if(dice_2.faceSideUp > 0  && curPlayerTurn + dice_2.faceSideUp == curPlayerTarget ){
								
							pointsToPlace.Add(curPlayerTarget);
							diceTwoBlinkingPoints.Add(curPlayerTarget - dice_2.faceSideUp);
						}
					}
				}
				
				foreach(int oppPlayerTarget in oppCheckers){
						
					if(oppPlayerTarget < 25 && canBearOff || 
					oppPlayerTarget < 24 && !canBearOff
					){
							
						if(dice_1.faceSideUp > 0 && curPlayerTurn + dice_1.faceSideUp == oppPlayerTarget &&
						currentPlayerOrder[oppPlayerTarget].childCount == 1
						){
								
							pointsToPlace.Add(oppPlayerTarget);
							diceOneBlinkingPoints.Add(oppPlayerTarget - dice_1.faceSideUp);
							
						}

						if(dice_2.faceSideUp > 0 && curPlayerTurn + dice_2.faceSideUp == oppPlayerTarget &&
						currentPlayerOrder[oppPlayerTarget].childCount == 1
						){
							
							pointsToPlace.Add(oppPlayerTarget);
							diceTwoBlinkingPoints.Add(oppPlayerTarget - dice_2.faceSideUp);
						}
				
					}
				}
				
				// Own-point targets exclude the source point itself.
				foreach(int curPlayerTarget in curCheckers){
						
					if(curPlayerTarget != curPlayerTurn){
						
						if(curPlayerTarget < 25 && canBearOff || 
						curPlayerTarget < 24 && !canBearOff
						){
								
							if(dice_1.faceSideUp > 0 && curPlayerTurn + dice_1.faceSideUp == curPlayerTarget){
									
								pointsToPlace.Add(curPlayerTarget);
								diceOneBlinkingPoints.Add(curPlayerTarget - dice_1.faceSideUp);
							}
							if(dice_2.faceSideUp > 0 && curPlayerTurn + dice_2.faceSideUp == curPlayerTarget){
								
								pointsToPlace.Add(curPlayerTarget);
								diceTwoBlinkingPoints.Add(curPlayerTarget - dice_2.faceSideUp);
							}
						}
							
					}
				}

			}
				
			// When no exact move exists while bearing off, the top checker of the lowest own index
			// becomes lastChecker and 24 becomes the only target, letting a larger die bear off
			// that checker.
			if(pointsToPlace.Count == 0 && canBearOff){
					
				if(currentPlayer == 0 && playerOneOrder[25] || currentPlayer == 1 && playerTwoOrder[25]){
						
					Debug.Log("Place the last one");
						
					if(currentPlayer == 0){

						for(int i = 0; i < playerOneOrder.Count; i++){
								
							if(playerOneOrder[i].childCount > 0 && 
							playerOneOrder[i].GetChild(0).GetComponent<CheckerInfo>().playerOwner == 0){
								
								Debug.Log("The last checker is in " + playerOneOrder[i].name);
								pointsToPlace.Add(24);
								lastChecker = playerOneOrder[i].GetChild(playerOneOrder[i].childCount - 1);
								
								bearOffLastChecker = true;
									
								break;
							}
						}
					}else{
						for(int i = 0; i < playerTwoOrder.Count; i++){
								
							if(playerTwoOrder[i].childCount > 0 && 
							playerTwoOrder[i].GetChild(0).GetComponent<CheckerInfo>().playerOwner == 1){
									
								Debug.Log("The last checker is in " + playerTwoOrder[i].name);
								pointsToPlace.Add(24);
								lastChecker = playerTwoOrder[i].GetChild(playerTwoOrder[i].childCount - 1);
								
								bearOffLastChecker = true;
								
								break;
							}
						}
					}
				}
			}
				
			// With nothing to move, the coroutines on this object, the AI loop included, are
			// stopped, a notice is shown and the turn passes. canStartCoroutine is cleared so
			// DiceAICheck starts nothing until the next throw.
			if(pointsToPlace.Count == 0){
				
				StopAllCoroutines();
					
				if(currentPlayer == 0){
					GI.playerOneTempMessage = "- " + LanguageManager.GetText("No Movements");
					playerOneNextTempMessage = Time.time + playerOneNextTempMessageRate;
				}else{
					GI.playerTwoTempMessage = LanguageManager.GetText("No Movements") + " -";
					playerTwoNextTempMessage = Time.time + playerTwoNextTempMessageRate;
				}
					
				dice_1.isDoubleValue = dice_2.isDoubleValue = false;
				canThrow = true;
				canStartCoroutine = false;
					
				NextPlayer();
			}
		}
	
	}

	/// <summary>
	/// Builds entry targets for bar checkers: each die d offers index d-1 in the mover's order if
	/// that point is empty, holds the mover's checkers, or holds a single opponent checker.
	/// Example: a 6 offers index 5, while a zero die gives -1 and is skipped. The doubles set-up
	/// and the no-move pass work as in CheckPoints.
	/// </summary>
	public void CheckBlotedCheckers(){
		
		if(firstTurn) return;
		
		// The list is cleared before the dice test, so it stays empty while a die is still moving.
		pointsToPlace.Clear();
		pointsToPlace = new List<int>();
		
		if(!dice_1.isThrown && !dice_2.isThrown){
			
			if(dice_1.faceSideUp == dice_2.faceSideUp && checkForDoubles){
				dice_1.isDoubleValue = dice_2.isDoubleValue = true;
				pairSum = (dice_1.faceSideUp + dice_2.faceSideUp) * 2;
			}
			
			if(currentPlayer == 0){
				
				if(dice_1.faceSideUp - 1 >= 0){
					if((playerOneOrder[dice_1.faceSideUp - 1].childCount == 0)
					|| (playerOneOrder[dice_1.faceSideUp - 1].childCount > 0 && 
					playerOneOrder[dice_1.faceSideUp - 1].GetChild(0).GetComponent<CheckerInfo>().playerOwner == 0)
					|| (playerOneOrder[dice_1.faceSideUp - 1].childCount == 1 && 
					playerOneOrder[dice_1.faceSideUp - 1].GetChild(0).GetComponent<CheckerInfo>().playerOwner == 1))
						pointsToPlace.Add(dice_1.faceSideUp - 1);
				}
				if(dice_2.faceSideUp - 1 >= 0){
					if((playerOneOrder[dice_2.faceSideUp - 1].childCount == 0) 
					|| (playerOneOrder[dice_2.faceSideUp - 1].childCount > 0 && 
					playerOneOrder[dice_2.faceSideUp - 1].GetChild(0).GetComponent<CheckerInfo>().playerOwner == 0)
					|| (playerOneOrder[dice_2.faceSideUp - 1].childCount == 1 && 
					playerOneOrder[dice_2.faceSideUp - 1].GetChild(0).GetComponent<CheckerInfo>().playerOwner == 1))
						pointsToPlace.Add(dice_2.faceSideUp - 1);
				}
				
			}
			if(currentPlayer == 1){
				
				if(dice_1.faceSideUp - 1 >= 0){
					if((playerTwoOrder[dice_1.faceSideUp - 1].childCount == 0) 
					|| (playerTwoOrder[dice_1.faceSideUp - 1].childCount > 0 && 
					playerTwoOrder[dice_1.faceSideUp - 1].GetChild(0).GetComponent<CheckerInfo>().playerOwner == 1)
					|| (playerTwoOrder[dice_1.faceSideUp - 1].childCount == 1 && 
					playerTwoOrder[dice_1.faceSideUp - 1].GetChild(0).GetComponent<CheckerInfo>().playerOwner == 0))
						pointsToPlace.Add(dice_1.faceSideUp - 1);
				}
				if(dice_2.faceSideUp - 1 >= 0){
					if((playerTwoOrder[dice_2.faceSideUp - 1].childCount == 0) 
					|| (playerTwoOrder[dice_2.faceSideUp - 1].childCount > 0 && 
					playerTwoOrder[dice_2.faceSideUp - 1].GetChild(0).GetComponent<CheckerInfo>().playerOwner == 1)
					|| (playerTwoOrder[dice_2.faceSideUp - 1].childCount == 1 && 
					playerTwoOrder[dice_2.faceSideUp - 1].GetChild(0).GetComponent<CheckerInfo>().playerOwner == 0))
						pointsToPlace.Add(dice_2.faceSideUp - 1);
				}
				
			}
			
			if(pointsToPlace.Count == 0){
				
				StopAllCoroutines();

				if(currentPlayer == 0){
					GI.playerOneTempMessage = "- " + LanguageManager.GetText("No Movements");
					playerOneNextTempMessage = Time.time + playerOneNextTempMessageRate;
				}else{
					GI.playerTwoTempMessage = LanguageManager.GetText("No Movements") + " -";
					playerTwoNextTempMessage = Time.time + playerTwoNextTempMessageRate;
				}
					
				dice_1.isDoubleValue = dice_2.isDoubleValue = false;
				canThrow = true;
				canStartCoroutine = false;
					
				NextPlayer();	
			}
			
		}

	}

	/// <summary>
	/// Starts AICheck by name, unless the turn was just passed for lack of moves.
	/// </summary>
	public void DiceAICheck(){
		if(canStartCoroutine)
			StartCoroutine("AICheck");
	}

	/// <summary>
	/// Plays the drop sound, or the blot sound for a hit, half a second after the pick sound, at a
	/// random pitch.
	/// </summary>
	IEnumerator AIDropAudioPlay(bool didHit){
		yield return new WaitForSeconds(0.5f);
		if(didHit){
			pickDropAudio.clip = blot;
		}else{
			pickDropAudio.clip = drop;
		}
		pickDropAudio.pitch = Random.Range(0.9f, 1.2f);
		pickDropAudio.Play();
	}
	
	/// <summary>
	/// Shows a message for one player and blanks it after one second. Update's deadline fields do
	/// the same job for the messages set directly.
	/// </summary>
	IEnumerator TempMessage(string message, int player){
		if(player == 0){
			GI.playerOneTempMessage = message;
		}else GI.playerTwoTempMessage = message;
		yield return new WaitForSeconds(1.0f);
		if(player == 0){
			GI.playerOneTempMessage = string.Empty;
		}else GI.playerTwoTempMessage = string.Empty;
	}
	
	/// <summary>
	/// Saves the board under the PlayerPrefs key CurrentState and in GUISettingss.gameChain. It
	/// writes each player-0 checker's point number, then each player-1 checker's, every value
	/// followed by '*', and ends with the digit of the player to move. Numbers use each owner's own
	/// numbering, so 24 means borne off, and the order within a player follows
	/// FindGameObjectsWithTag. Example: player-0 checkers on 0 and 5, one player-1 checker on 3,
	/// and player 1 to move give "0*5*3*1".
	/// </summary>
	void SaveCheckers(){
		
		List<GameObject> checkers = new List<GameObject>(GameObject.FindGameObjectsWithTag("Checker"));
		List<GameObject> player1Checkers = new List<GameObject>();
		List<GameObject> player2Checkers = new List<GameObject>();
		string resultCheckers = string.Empty;
		
		for(int i = 0; i < checkers.Count; i++){	
			if(checkers[i].GetComponent<CheckerInfo>().playerOwner == 0){
				player1Checkers.Add(checkers[i]);
			}else{
				player2Checkers.Add(checkers[i]);
			}
		}
		
		for(int i = 0; i < player1Checkers.Count; i++){
			resultCheckers += player1Checkers[i].transform.parent.GetComponent<PointInfo>().player_1_PointNumber + "*";
		}
		
		for(int i = 0; i < player2Checkers.Count; i++){
			resultCheckers += player2Checkers[i].transform.parent.GetComponent<PointInfo>().player_2_PointNumber + "*";
		}
		
		resultCheckers += currentPlayer;
		GUISettingss.gameChain = resultCheckers;
		PlayerPrefs.SetString("CurrentState", GUISettingss.gameChain);
		
	}
	
}
