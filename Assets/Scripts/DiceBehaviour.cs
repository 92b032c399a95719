using UnityEngine;
using System.Collections;

public class DiceBehaviour : MonoBehaviour {

	public PlayerController PC;
	
	public bool canTween = true;
	//indicates it's the dice location at game start turn
	public bool firstThrow;           
	public bool firstThrowLaunched;
	public bool isThrown;
	public bool delayEnd;
	//indicates it's a double number on dices
	public bool isDoubleValue;   

	//indicates the value on top of the dice
	public int faceSideUp;
	public int faceSideUpAux;
	public float tempX;
	public float tempY;
	public float tempZ;

	//start position at the middle of table
	public Transform firstPos;
	
	//default placetement when dices are in player's hands
	public Transform showPos;
	
	//in case one of the dices can't be reach by player
	public Transform throwPos;
	
	//the rotation in which the dice will end his throw motion across the table
	//as table is 180 degrees rotated in each player's turn we must esure the dice is
	//facing the right number on all those rotations
	public Vector3 finalRotation;
	
	//this transform is used to determine the direction to apply the dice force, it will point to table center
	public Vector3 forceDirection;
	
	/// <summary>
	/// Cleared on first use so the AI opening roll starts only once.
	/// </summary>
	public bool AICanThrowFirstTurn = true;
	
	//used to store the other dice object, as Unity 3 API doens't supports gameObject array search.
	public DiceBehaviour otherDice;

	void Start () 
	{

		//freeing dices from gravity while on player's hands
		GetComponent<Rigidbody>().useGravity = false; 
		
		//if it's game start move the dices to the middle of table formation
		if(PC.firstTurn)  
			transform.position = firstPos.position; 
		else
		{
			//on non turn-start just use the throw position.
			transform.position = throwPos.position; 
			firstThrow = false;
		}
		
		GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
		
	}

	void Update () 
	{
		
		//if it's the first turn, it's AI's side and the AI hasn't throwed yet it will throw.
		if(PC.firstTurn && transform.name == "Dice_2" && AICanThrowFirstTurn && GUISettingss.gameMode == 0)	
		{
			// Cleared before the coroutine starts so the next frames don't start another. Applies
			// only to Dice_2 in gameMode 0.
			AICanThrowFirstTurn = false;
			StartCoroutine(AICallFirstRoll());
		}
		
		//if it's thrown then start calculating his position and possible directions.
		if(isThrown)
		{
			//faceNumbers will contain every face side of the dice,.... some of the numbers are switched to
			//ensure all the dices' sides behaviors as expected
			int[] faceNumbers = {1, 2, 5, 3, 4, 6};
			
			//calculating dice horizontal angle from the table
			float upA = Vector3.Dot(transform.forward, Vector3.up);
			
			//calculating dice vertical angle from the table
			float upB = Vector3.Dot(transform.right, Vector3.up);
			
			//calculating dice front angle from table
			float upC = Vector3.Dot(transform.up, Vector3.up);
			
			//depending on horizontal angle value, vertical angle value and front angle value we can
			//assume the side of the dice the player is facing at each time, hence the number.
			
			//if facing value 6 then
			if(upA >= 0.99f)  
			{
				faceSideUp = faceNumbers[5];
				finalRotation = new Vector3(270,0,0);
			}
			
			//if facing value 1 then
			if(upA <= -0.99f) 
			{
				faceSideUp = faceNumbers[0];
				finalRotation = new Vector3(90,0,0);
			}
			
			//if facing value 2 then
			if(upB >= 0.99f)  
			{
				faceSideUp = faceNumbers[1];
				finalRotation = new Vector3(0,0,90);
			}
			
			//if facing value 5 then
			if(upB <= -0.99f) 
			{
				faceSideUp = faceNumbers[2];
				finalRotation = new Vector3(0,0,270);
			}
			
			//if facing value 3 then
			if(upC >= 0.99f)  
			{
				faceSideUp = faceNumbers[3];
				finalRotation = new Vector3(0,0,0);
			}
			
			//if facing value 4 then
			if(upC <= -0.99f) 
			{
				faceSideUp = faceNumbers[4];
				finalRotation = new Vector3(0,0,180);
			}

			//after throwing we wait until dice is not moving by calculating his angular velocity
			//also we must ensure we waited enough time to avoid the first update problem
			if(GetComponent<Rigidbody>().IsSleeping() && delayEnd)
			{
				isThrown = false; //dice ended his throw motion
				faceSideUpAux = faceSideUp;  //store the dice value in case doubles were thrown
				GetComponent<Rigidbody>().useGravity = false; //free the dice from gravity again
				// A trigger collider keeps the resting dice out of physical contact until the next
				// throw.
				GetComponent<Collider>().isTrigger = true;
				delayEnd = false;
				PC.diceStop = true;            //we can begin calculate where to move the selected checker
				
				// Hit checkers are resolved before ordinary point moves.
				if (PC.playerHasHittedBlots) 
				{
					PC.CheckBlotedCheckers();	
				}
				else
				{
					PC.CheckPoints();
				}
				
				//if it's first turn mark the first throw as launched
				if(firstThrow)
				{
					firstThrowLaunched = true;
				}
				
				//if dice has not reached his show place then tween it to the final position.
				if (canTween && !PC.firstTurn)
				{	
					//this fix to final rotation when throwing is a little bit embarrasing but works.
					gameObject.transform.eulerAngles = finalRotation;
					
					//tween it to show position
					iTween.MoveTo(gameObject, iTween.Hash("position", showPos.position, "time", 1.0f, "oncomplete", "ThrowEnd", "oncompleteparams", true));
				}
				
				//if it's game start then return dice to game start position
				if(PC.firstTurn)
				{
					firstThrow = false;
					iTween.MoveTo(gameObject, iTween.Hash("position", firstPos.position, "time", 1.0f, "oncomplete", "ThrowEnd", "oncompleteparams", true));
				}

				// Reset after every stop so the next throw can tween again.
				canTween = true;

				//if it's AI's turn, then call the decision making DiceAICheck
				if (PC.isAI && !firstThrow)
				{
					PC.DiceAICheck();
				}
			}
		}
		
		//this transform is used to determine the direction to apply the dice force, it will point to table center
		forceDirection = new Vector3(-this.transform.position.x, 0 , -this.transform.position.z);
	}
	
	//on mouse over allows clicking on this dice
	void OnMouseOver()
	{
		if (Input.GetMouseButtonDown(0) && !isThrown)
		{	
			//if it's first turn only allow clicking on dice_1 if game type is single player, or dice_2 to alow both, or none
			if(PC.firstTurn)
			{	
				// && binds tighter than ||, so Dice_1 is always clickable and Dice_2 only in
				// gameMode 1.
				if(gameObject.transform.name == "Dice_1" || gameObject.transform.name == "Dice_2" && GUISettingss.gameMode == 1)
				{
					ThrowForces();
				}
			}
			//if it's not the first turn and when I can throw and the curren player is not an AI
			else if(PC.canThrow && !PC.firstTurn && !PC.isAI) 
			{
				PC.ThrowDices();
				
				if (PC.currentPlayer == 0)
					PC.playersStatus[0] = LanguageManager.GetText("Dice Rolling");
				else
					PC.playersStatus[1] = LanguageManager.GetText("Dice Rolling");
			}
		}
	}
	
	IEnumerator AICallFirstRoll()
    {
        yield return new WaitForSeconds(1.0f);
      	ThrowForces();
    }	
	
	//ThrowForces is called when a player clicks on a dice to initiate a dice throw
	public void ThrowForces()
	{
		// Clears the rolling player's status text before the throw.
		if (PC.currentPlayer == 0)
			PC.playersStatus[0] = string.Empty;
		else
			PC.playersStatus[1] = string.Empty;
		
		if(firstThrow)
		{
			firstThrowLaunched = false;
		}
		
		isThrown = true; 
		
		GetComponent<Rigidbody>().useGravity = true; 
		GetComponent<Collider>().isTrigger = false;
		
		//add random force and torque withing certain ranges
		GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-10, 10), 0, 10), ForceMode.Impulse);
		GetComponent<Rigidbody>().AddTorque(new Vector3(Random.Range(-10f, 10f), Random.Range(-10f, 10f), Random.Range(-10f, 10f)), ForceMode.Impulse);

		//wait a second before declaring it has finished his throw motion.
		StartCoroutine(ThrowDelay());
	}

	IEnumerator ThrowDelay()
    {
		//this make dice end
        yield return new WaitForSeconds(1);
		delayEnd = true;
    }

	//ThrowEnd is called when dice has tweened already to his show position
	void ThrowEnd(bool noUse)   
	{
		if(transform.name == "Dice_1") 
		{
			Camera.main.GetComponent<CameraControl>().dice_1_Arrived = true;
		}
		else
		{
			Camera.main.GetComponent<CameraControl>().dice_2_Arrived = true;
		}
	}
	
	//sounds when collidding
	void OnCollisionEnter(Collision other) 	
	{	
		// Each hit plays at a random pitch from 0.9 to 1.2. Two dice touching are pushed apart by
		// 50 times their offset.
		GetComponent<AudioSource>().pitch = Random.Range(0.9f, 1.2f);
		GetComponent<AudioSource>().Play();
		
		if(other.transform.name == "Dice_1" || other.transform.name == "Dice_2")
		{		
			Vector3 bump = other.transform.position - transform.position;
			GetComponent<AudioSource>().pitch = Random.Range(0.9f, 1.2f);
			GetComponent<AudioSource>().Play();
			GetComponent<Rigidbody>().AddForce(-bump * 50.0f);
		}
			
	}   
	
}
