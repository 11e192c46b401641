/*
 * Drives one falling garbage piece: after spawning it follows a DOTween arc to the centre column,
 * then falls at the shared game speed until a swipe slides it to a side column or a downward swipe
 * accelerates it toward a bin. Every piece polls the same touch input each frame, and the lists on
 * GameManagerSingleton decide which pieces react. swipeGarbageItems sets the order for sideways
 * swipes and linking, and garbageItemsHolder sets the order for downward combos. MoveGarbageInArc
 * must run before any falling or swipe handling, because both wait for isArcFinished. In tutorial
 * mode, translucent clones of the piece act as animated hints of the expected swipe.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GarbageItem : MonoBehaviour
{
	/// <summary>
	/// Target x position in world units: 0 is the centre, and ConstVars.klvl2Position1 or
	/// klvl2Position2 is a side column. It is compared with transform.position.x to detect arrival.
	/// </summary>
	public float column;
	/// <summary>
	/// Copied from column once a sideways slide arrives, so later pieces can read where this one
	/// settled.
	/// </summary>
	public float swipeToColumn;

	/// <summary>
	/// Swipe thresholds in screen pixels. Awake sets minSwipeDistX back to 50, which overrides any
	/// inspector value.
	/// </summary>
	public float minSwipeDistX = 50;
	public float minSwipeDistY = 50;

	/// <summary>
	/// Set by manageLinkToBottomGarbage when this piece matches the tag and column of the piece
	/// before it in swipeGarbageItems. While true, manageGarbageSwipes lets the piece swipe freely.
	/// </summary>
	private bool linkToBottomGarbage;

	public int garbageIndex;
	/// <summary>
	/// Bottom band of the screen, 14.9% of its height in pixels. Touches that start inside it are
	/// ignored, so 1080 px gives about 161 px.
	/// </summary>
	private float screenOffset;

	private Vector2 startPos;

	public bool isAccelerated = false;
	public int garbageIdentifier;

	public GameObject accelFX;
	private GameObject accelFxHolder;

	public GameObject garbageBubble;
	private GameObject garbageBubbleHolder;

	public Sprite[] garbageBubbles;

	/// <summary>
	/// Vertical units per second, negative meaning down. It is copied from gameSpeed every frame
	/// unless the piece is accelerated, in which case it holds swipeDownSpeed.
	/// </summary>
	private float speed = -1;
	private float swipeDownSpeed = -25;

	/// <summary>
	/// Coroutine lerps advance by lerpTime and wait lerpTime per step, which gives about five steps
	/// over movementTime.
	/// </summary>
	private float movementTime = .05f;
	private float lerpTime = .01f;

	public Rigidbody2D rigidBody;
	public CircleCollider2D collider;

	public bool isRain = false;

	private bool canMove = true;

	private bool mouseDown;

	public bool tutoSwipe = false;

	private bool isArcFinished;
	private bool isOverUI;

	/// <summary>
	/// Translucent tutorial clone showing the swipe this piece expects.
	/// </summary>
	private GarbageItem shadowGarbage;

	public bool isShadow = false;

	public bool isShadowDown = false;

	private bool isTuto = false;

	private int garbageArc1 = 0;

	public bool canCreateShadow = true;

	public bool canCreateShadowDown = false;

	public GarbageItem firstRedGarbage;

	private int level;

	public string secondTag = string.Empty;

	/// <summary>
	/// Lets createShadowPathDown pass itself as the completion callback of MoveShadowGarbage, so
	/// the downward hint repeats.
	/// </summary>
	public delegate void ShadowGarbageDel();
	public ShadowGarbageDel methodCall;

	/// <summary>
	/// Tutorial freeze of the fall. testGarbageCondition makes the freeze trigger only once per
	/// piece.
	/// </summary>
	private bool stopGarbge = false;
	private bool testGarbageCondition = true;

	public bool isSecondRedTutoGarbage = false;

	/// <summary>
	/// True while the piece slides toward column in moveGarbageSideways.
	/// </summary>
	private bool moveGarbage;

	/// <summary>
	/// Tag names indexed by setCoinTag. setGarbageBubbleColor and playGarbageAccelColor map these
	/// tags to visuals in the same order.
	/// </summary>
	private string[] garbageType = new string[]{
		"GarbageType1",
		"GarbageType2",
		"GarbageType3",
		"GarbageType4"
	};

	private string[] garbageColors = new string[]{
		"#5FB838",
		"#DA2148",
		"#F0E340",
		"#2E94F9",
	};

	/// <summary>
	/// Caches the level for setCoinTag and resets state that a clone made by Instantiate would
	/// otherwise carry over.
	/// </summary>
	void Awake()
	{
		level = GameManagerSingleton.instance.level;
		isAccelerated = false;
		column = 0;

		minSwipeDistX = 50;
		screenOffset = Screen.height * 0.149f;

		canCreateShadow = true;
		canCreateShadowDown = true;
	}

	/// <summary>
	/// isTuto is cached once here, but Update reads GameManagerSingleton.instance.isTuto live.
	/// </summary>
	void Start()
	{
		if(GameManagerSingleton.instance){
			isTuto = GameManagerSingleton.instance.isTuto;
		}
	}

	void Update()
	{
		// Rain pieces skip all game logic and just add -10 units/s² of gravity to the rigidbody
		// velocity each frame.
		if(isRain){
			float gravity = -10f;
			float acceleration = gravity * Time.deltaTime;
			Vector2 vel = rigidBody.velocity;
			vel.y += acceleration;
			rigidBody.velocity = vel;

		}else{

			// stopGarbge only halts the fall. Input handling and sideways slides still run below
			// it.
			if(!stopGarbge){
				MoveItemDownwards();
			}
			KeyboardInput();

			moveShadowGarbageSideWays();
			moveGarbageSideways();

			if(GameManagerSingleton.instance.isTuto){
				// Pausing the shared gameSpeed stops every piece until the player performs the
				// tutorial swipe. Shadows never trigger this pause.
				if((transform.position.y < 0 && !tutoSwipe && !isShadow) ){
					GameManagerSingleton.instance.gameSpeed = 0;
				}

				if(!isAccelerated){
					if(column == ConstVars.klvl2Position1 || column == ConstVars.klvl2Position2){
						if (!isShadow)
						{
							// Freeze height for tutorial pieces at a side column. The second red
							// piece of the combo stops higher, at -0.9, so it waits above the
							// first one.
							float swipeYValue = -2.0f;

							if (isSecondRedTutoGarbage && GameManagerSingleton.instance.tutoStateTwoCombo)
							{
								swipeYValue = -0.9f;
							}

							if (transform.position.y < swipeYValue && !stopGarbge && testGarbageCondition)
							{
								stopGarbge = true;
								testGarbageCondition = false;
							}
						}
					}
				}
			}

			// Read after moving, so a new gameSpeed takes effect on the next frame.
			if(!isAccelerated){
				speed = GameManagerSingleton.instance.gameSpeed;
			}

			// Pieces that fall past y = -6 are removed from both lists and destroyed.
			if(transform.position.y < -6){
				removeGarbageFromScene();
			}
		}

	}

	void LateUpdate(){
	}

	public void createGarbageBubble()
	{
		
		// Shadows get no bubble. The bubble spawns at the piece position and is moved alongside it
		// by every movement method.
		if(garbageBubble && !isShadow && !isShadowDown){
			garbageBubbleHolder = Instantiate(garbageBubble, transform.position, Quaternion.identity);
			setGarbageBubbleColor();
		}

	}

	/// <summary>
	/// A coin keeps "coin" in secondTag and takes a random garbage tag. Random.Range with ints
	/// excludes the upper bound, so levels 1 and 4 draw indices 0 to 2 and other levels draw 0 to
	/// 3.
	/// </summary>
	public void setCoinTag()
	{
		if(gameObject.tag == "coin"){
			secondTag = gameObject.tag;
			int typeLength = 0;
			if(level == 1 || level == 4){
				typeLength = garbageType.Length - 1;
			}else{
				typeLength = garbageType.Length;
			}
			int garbageIndex = UnityEngine.Random.Range(0,typeLength);
			string garbageTag = garbageType[garbageIndex];
			gameObject.tag = garbageTag;
		}
	}

	void KeyboardInput()
	{
		//Start swipe detection after item is done traveling in is arc
		if(isArcFinished){
			SwipeDetection();
		}
	}

	/// <summary>
	/// Builds a Catmull-Rom path from the current position through a point at half x and 0.65
	/// higher, ending at x = 0 at the same height. For example, a spawn at (4, 3) curves through
	/// (2, 3.65) to (0, 3) over arcSpeed seconds. archFinished runs on completion.
	/// </summary>
	public void MoveGarbageInArc()
	{

		if(gameObject != null){

			float arcSpeed = GameManagerSingleton.instance.arcSpeed;

			Vector3 endPos = transform.position;
			Vector3 middlePos = new Vector3(0f, endPos.y, endPos.z);
			Vector3 curvePos = new Vector3(endPos.x * 0.5f, endPos.y +0.65f ,endPos.z);

			Vector3[] paths = {endPos,curvePos,middlePos};

			transform.DOPath(paths,arcSpeed,PathType.CatmullRom,PathMode.Sidescroller2D , 10).SetEase(Ease.Linear).OnComplete(archFinished);
			// The bubble is tweened along the same path, so createGarbageBubble has to be called
			// before this method.
			if(garbageBubbleHolder){
				garbageBubbleHolder.transform.DOPath(paths,arcSpeed,PathType.CatmullRom,PathMode.Sidescroller2D , 10).SetEase(Ease.Linear);
			}
		}

	}

	/// <summary>
	/// Places the piece in the centre column logically. In tutorial state 0 a new sideways shadow
	/// is always made; in other states one is made only when none exists.
	/// </summary>
	private void archFinished()
	{
		
		isArcFinished = true;
		column = 0;
		if(isTuto){
			if(GameManagerSingleton.instance.tutoState == 0){
				createShadowPath();
			}else if(shadowGarbage == null){
				createShadowPath();
			}
		}
	}

	/// <summary>
	/// Arrow-key equivalents of the swipes, acting on key release.
	/// </summary>
	void Keyboard(){
		
		if(Input.GetKeyUp(KeyCode.DownArrow)){
			SwipeGarbageDown();
			
		}else if(Input.GetKeyUp(KeyCode.LeftArrow)){
			MoveGarbageLeft();
			
		}else if(Input.GetKeyUp(KeyCode.RightArrow)){
			MoveGarbageRight();
		}
	}

	/// <summary>
	/// Only the first touch is read. Its start is stored on Began and compared on Ended against
	/// Input.mousePosition. x and y are the absolute horizontal and vertical distances in pixels.
	/// </summary>
	private void SwipeDetection()
	{
		if(Input.touchCount > 0)
		{
			Touch t = Input.touches[0];

			switch(t.phase)
			{
				case TouchPhase.Began:
					mouseDown = true;
					startPos = t.position;
					break;
					
				case TouchPhase.Ended:
					
					if(Input.GetTouch(0).fingerId == 0 && mouseDown)
					{

						mouseDown = false;

						// Every piece with a finished arc runs this on the same touch, so the
						// branches below pick which piece actually moves.
						float y= (new Vector3(0, Input.mousePosition.y, 0) - new Vector3(0, startPos.y, 0)).magnitude;
						float x = (new Vector3(Input.mousePosition.x, 0,0) - new Vector3(startPos.x, 0,0)).magnitude;

						if(startPos.y < screenOffset){
							//ignore swipe if touch begins in the ignore field
							return;
							
						}

						//horizontal swipe
						if(x > minSwipeDistX)
						{
							float swipeValue = Mathf.Sign(Input.mousePosition.x - startPos.x);

							//ignore if there are no garbage items in the list
							if(GameManagerSingleton.instance.swipeGarbageItems.Count <= 0){
								return;
							}

							// Reset AFTER collecting the swipe for ignore field
							startPos = Vector2.zero;

							// In the tutorial only the head of swipeGarbageItems responds. Each
							// tutoState accepts one direction: left in states 0 and 2, right in
							// state 1.
							if(GameManagerSingleton.instance.isTuto){
								//Check if the swipe is on the first garbage item
								if(GameManagerSingleton.instance.swipeGarbageItems[0].GetInstanceID() == GetInstanceID())
								{

									HandTutoScript handTuto = GameObject.Find("HandTuto").GetComponent<HandTutoScript>(); 

									switch(GameManagerSingleton.instance.tutoState){

										case 0:
											if(swipeValue < 0){

												MoveGarbageLeft();
												tutoSwipe = true;

												GameManagerSingleton.instance.gameSpeed = -0.5f;

												handTuto.SwipeAnimationDown();
											}
											break;
										case 1:
											// State 1 counts up to two right swipes. The first
											// swipe changes the hint text and starts the second
											// piece's shadow, and reaching two triggers the
											// downward hand animation and slows the game.
											if(GameManagerSingleton.instance.tutoStateComboCounter != 2)
											{
												if(swipeValue > 0){

													tutoSwipe = true;
													// Remembered for startRedGarbageShadowDown.
													firstRedGarbage = GameManagerSingleton.instance.swipeGarbageItems[0];
													GameManagerSingleton.instance.tutoStateComboCounter++;
													MoveGarbageRight();

													if(GameManagerSingleton.instance.tutoStateComboCounter == 1){
														GameObject.Find("TutoText").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("tuto_swipe_combo");
													}
												}
											}

											startSecondGarbageShadow();
											startSecondGarbageShadowDown(handTuto);
											break;
										case 2:
											if(GameManagerSingleton.instance.tutoButtonPressed)
											{
												if(swipeValue < 0){
													GameManagerSingleton.instance.gameSpeed = -0.5f;
													tutoSwipe = true;
													MoveGarbageLeft();

													handTuto.SwipeAnimationDown();
												}
											}
											break;
									}
								}		

							}else{
								manageGarbageSwipes(swipeValue);
							}

						}else if(y >= 0)//vertical swipe
						{
							if(!isAccelerated){
								ExternalSwipeGarbageDown();
							}

						}
					}
			
				break;
			
			}
		}
	}

	/// <summary>
	/// Decides by this piece's place in swipeGarbageItems; pieces at index 5 or later, or not in
	/// the list, ignore the swipe. The head moves freely. A later piece that is not linked moves
	/// only when every earlier piece already sits at a side column, and only toward the column of
	/// the piece just before it. For example, if piece 0 sits at klvl2Position2, an unlinked piece
	/// 1 follows only a right swipe.
	/// </summary>
	public void manageGarbageSwipes(float swipeValue)
	{
		switch(GameManagerSingleton.instance.swipeGarbageItems.IndexOf(this))
		{
			case 0:
				swipeGarbage(swipeValue);
				break;
			case 1:

				//Check if the second garbage is combined with the first garbage
				if(linkToBottomGarbage){
					swipeGarbage(swipeValue);
				}else{
					
					float firstGarbagePositionX = getGarbageListItem(0).transform.position.x;
					string firstGarbageTag = getGarbageListItem(0).tag;
					float firstGarbageSwipeToColumn = getGarbageListItem(0).swipeToColumn;

					manageGarbageMovement(firstGarbagePositionX, firstGarbageSwipeToColumn, firstGarbageTag, swipeValue);
				}

				break;
			case 2:

				//Check if the third garbage is combined with any of the garbage before it
				if(linkToBottomGarbage){
					swipeGarbage(swipeValue);
				}else{
					
					float firstGarbagePositionX = getGarbageListItem(0).transform.position.x;

					if(firstGarbagePositionX == ConstVars.klvl2Position1 || firstGarbagePositionX == ConstVars.klvl2Position2){

						float secondGarbagePositionX = getGarbageListItem(1).transform.position.x;
						string secondGarbageTag = getGarbageListItem(1).tag;
						float secondGarbageSwipeToColumn = getGarbageListItem(1).swipeToColumn;

						manageGarbageMovement(secondGarbagePositionX, secondGarbageSwipeToColumn, secondGarbageTag, swipeValue);
					}
				}
				break;
			case 3:

				//Check if the fourth garbage is combined with any of the garbage before it
				if(linkToBottomGarbage){
					swipeGarbage(swipeValue);
				}else{
					
					float firstGarbagePositionX = getGarbageListItem(0).transform.position.x;
					float secondGarbagePositionX = getGarbageListItem(1).transform.position.x;

					if(firstGarbagePositionX == ConstVars.klvl2Position1 || firstGarbagePositionX == ConstVars.klvl2Position2){
						
						if(secondGarbagePositionX == ConstVars.klvl2Position1 || secondGarbagePositionX == ConstVars.klvl2Position2){

							float thirdGarbagePositionX = getGarbageListItem(2).transform.position.x;
							string thirdGarbageTag = getGarbageListItem(2).tag;
							float thirdGarbageSwipeToColumn = getGarbageListItem(2).swipeToColumn;

							manageGarbageMovement(thirdGarbagePositionX, thirdGarbageSwipeToColumn, thirdGarbageTag, swipeValue);
						}
					}
				}
				break;
			case 4:
				
				//Check if the fifth garbage is combined with any of the garbage before it
				if(linkToBottomGarbage){
					swipeGarbage(swipeValue);
				}else{
					
					float firstGarbagePositionX = getGarbageListItem(0).transform.position.x;
					float secondGarbagePositionX = getGarbageListItem(1).transform.position.x;
					float thirdGarbagePositionX = getGarbageListItem(2).transform.position.x;

					if(firstGarbagePositionX == ConstVars.klvl2Position1 || firstGarbagePositionX == ConstVars.klvl2Position2){
						
						if(secondGarbagePositionX == ConstVars.klvl2Position1 || secondGarbagePositionX == ConstVars.klvl2Position2){

							if(thirdGarbagePositionX == ConstVars.klvl2Position1 || thirdGarbagePositionX == ConstVars.klvl2Position2){
								
								float fourthGarbagePositionX = getGarbageListItem(3).transform.position.x;
								string fourthGarbageTag = getGarbageListItem(3).tag;
								float fourthGarbageSwipeToColumn = getGarbageListItem(3).swipeToColumn;

								manageGarbageMovement(fourthGarbagePositionX, fourthGarbageSwipeToColumn, fourthGarbageTag, swipeValue);
							}
						}
					}
				}
				break;
				
		}
	}

	/// <summary>
	/// A previous piece still in the centre matches neither branch, so nothing moves.
	/// </summary>
	private void manageGarbageMovement(float posX, float garbageSwipeToColumn, string garbageTag, float swipeValue)
	{
		if(posX == ConstVars.klvl2Position2){
			swipeRight(swipeValue);
		}else if(posX == ConstVars.klvl2Position1){
			swipeLeft(swipeValue);
		}
	}

	private void swipeGarbage(float swipeValue)
	{
		if(swipeValue > 0){
			MoveGarbageRight();
		}else if(swipeValue < 0){
			MoveGarbageLeft();
		}
	}

	/// <summary>
	/// Vertical swipes act only on pieces at a side column. In tutoState 1 the drop waits for the
	/// two-piece combo to be complete. The freeze is cleared either way so the piece resumes
	/// falling.
	/// </summary>
	public void ExternalSwipeGarbageDown()
	{
		
		if(column == ConstVars.klvl2Position1 || column == ConstVars.klvl2Position2){

			if(GameManagerSingleton.instance.tutoState == 1){
				if(GameManagerSingleton.instance.tutoStateTwoCombo && GameManagerSingleton.instance.tutoStateComboCounter == 2){
					SwipeGarbageDown();
				}
			}else{
				SwipeGarbageDown();
			}

			stopGarbge = false;
		}
	}

	/// <summary>
	/// When the first combo swipe has been counted, gives the second listed piece its sideways
	/// hint.
	/// </summary>
	private void startSecondGarbageShadow()
	{
		if(GameManagerSingleton.instance.tutoStateComboCounter == 1 && GameManagerSingleton.instance.swipeGarbageItems.Count > 1){
			GarbageItem secondGarbage = GameManagerSingleton.instance.swipeGarbageItems[1];
			secondGarbage.canCreateShadow = true;

			//Instantiate the shadow for the second garbage item if the combo has started
			if(secondGarbage.shadowGarbage == null){
				secondGarbage.createShadowPath();
			}
		}
	}

	private void startSecondGarbageShadowDown(HandTutoScript handTuto)
	{
		if(GameManagerSingleton.instance.tutoStateComboCounter == 2){

			handTuto.SwipeAnimationDown();
			GameManagerSingleton.instance.gameSpeed = -0.5f;
		}
	}

	private void startRedGarbageShadowDown()
	{
		if(GameManagerSingleton.instance.tutoStateComboCounter == 2){
			firstRedGarbage.canCreateShadowDown = true;
			firstRedGarbage.createShadowPathDown();
		}
	}

	/// <summary>
	/// Mouse version of SwipeDetection. Unlike the touch version, the bottom band blocks only
	/// horizontal swipes, vertical swipes are skipped once when isOverUI is set, the hint text is a
	/// fixed string, and firstRedGarbage is not recorded.
	/// </summary>
	private void MouseDetection()
	{
		if (Input.GetMouseButtonDown(0))
		{
			mouseDown = true;
			startPos = Input.mousePosition;
		}
		
		if(Input.GetMouseButtonUp(0) && mouseDown)
		{
			
			mouseDown = false;
			
			float y= (new Vector3(0, Input.mousePosition.y, 0) - new Vector3(0, startPos.y, 0)).magnitude;
			float x = (new Vector3(Input.mousePosition.x, 0,0) - new Vector3(startPos.x, 0,0)).magnitude;
			
			
			if(startPos.y < screenOffset && x > minSwipeDistX )
			{
				//ignore swipe if touch begins in the ignore field
				return;
				
			}
			
			//horizontal swipe
			if(x > minSwipeDistX)
			{
				float swipeValue = Mathf.Sign(Input.mousePosition.x - startPos.x);
				
				if(GameManagerSingleton.instance.swipeGarbageItems.Count > 0)
				{
					// Reset AFTER collecting the swipe for ignore field
					startPos = Vector2.zero;
					
					if(GameManagerSingleton.instance.isTuto){
						//Check if the swipe is on the first garbage item
						if(GameManagerSingleton.instance.swipeGarbageItems[0].GetInstanceID() == GetInstanceID())
						{
							
							HandTutoScript handTuto = GameObject.Find("HandTuto").GetComponent<HandTutoScript>(); 
							
							switch(GameManagerSingleton.instance.tutoState){
								case 0:	
									if(swipeValue < 0){
										MoveGarbageLeft();
										tutoSwipe = true;
										
										GameManagerSingleton.instance.gameSpeed = -0.5f;
										
										handTuto.SwipeAnimationDown();
									}
									break;
								case 1:
									
									if(GameManagerSingleton.instance.tutoStateComboCounter != 2){
										if(swipeValue > 0){
											tutoSwipe = true;
											
											GameManagerSingleton.instance.tutoStateComboCounter++;
											MoveGarbageRight();
									
											if(GameManagerSingleton.instance.tutoStateComboCounter == 1){
												GameObject.Find("TutoText").GetComponent<Text>().text = "SWIPE RIGHT\nagain to group trashes of the same type and win more points!";
											}
										}
									}

									startSecondGarbageShadow();
									startSecondGarbageShadowDown(handTuto);

									break;

								case 2:
					
									if(GameManagerSingleton.instance.tutoButtonPressed)
									{
										if(swipeValue < 0){
											GameManagerSingleton.instance.gameSpeed = -0.5f;
											tutoSwipe = true;
											MoveGarbageLeft();
											
											handTuto.SwipeAnimationDown();
										}
									}

									break;
							}
						}		

					}else{
						manageGarbageSwipes(swipeValue);
					}
					
				}
	            
			}else{//vertical swipe

				if(!isOverUI)
				{
					if(column == ConstVars.klvl2Position1 || column == ConstVars.klvl2Position2){
						
						if(GameManagerSingleton.instance.tutoState == 1){
							if(GameManagerSingleton.instance.tutoStateTwoCombo && GameManagerSingleton.instance.tutoStateComboCounter == 2){
								SwipeGarbageDown();
							}
						}else{
							SwipeGarbageDown();
						}
						
					}
				}

				isOverUI = false;
				
			}
		}	
	}
	
	private void swipeLeft(float swipeValue)
	{
		if(swipeValue < 0){
			MoveGarbageLeft();
		}
	}
	
	private void swipeRight(float swipeValue)
	{
		if(swipeValue > 0){
			MoveGarbageRight();
		}
	}
	
	/// <summary>
	/// Centre goes to klvl2Position1. From klvl2Position2, col stays 0, so the piece slides back to
	/// the centre. Already at klvl2Position1 nothing happens.
	/// </summary>
	private void MoveGarbageLeft()
	{
		
		if(column != ConstVars.klvl2Position1 ){
			
			float col = 0;
			
			if(column == 0){
				col = ConstVars.klvl2Position1;
				
			}
			
			MoveItemSideways(col);
		}

	}

	/// <summary>
	/// Changes column directly without starting a slide.
	/// </summary>
	private void MoveLeftLevel1()
	{
		if(column == 0){
			column = ConstVars.klvl2Position1;
		}else if(column == ConstVars.klvl2Position2){
			column = 0;
		}else{
			column = ConstVars.klvl2Position1;
		}
	}

	/// <summary>
	/// Returns the next column on a four-position layout: Position2 to Position4, Position3 to
	/// Position1, anything else, 0 included, to Position3. Position1 stays put and clears canMove.
	/// </summary>
	private float MoveLeftLevel2()
	{

		float col = 0;
		
		if(column == ConstVars.klvl2Position1){
			
			canMove = false;
			col = ConstVars.klvl2Position1;
			
		}else if(column == ConstVars.klvl2Position2){
			
			col = ConstVars.klvl2Position4;
			
		}else if(column == ConstVars.klvl2Position3){
			
			col = ConstVars.klvl2Position1;
			
		}else{
			col = ConstVars.klvl2Position3;
		}

		return col;
	}
	
	/// <summary>
	/// Mirror of MoveGarbageLeft: centre goes to klvl2Position2, and klvl2Position1 returns to the
	/// centre.
	/// </summary>
	private void MoveGarbageRight()
	{
		
		if(column != ConstVars.klvl2Position2){
			
			float col = 0;
			
			if(column == 0){
				col = ConstVars.klvl2Position2;
			}

			MoveItemSideways(col);
		}
		
	}

	private void MoveRightLevel1()
	{
		if(column == 0){
			column = ConstVars.klvl2Position2;
		}else if(column == ConstVars.klvl2Position1){
			column = 0;
		}else{
			column = ConstVars.klvl2Position1;
		}
	}
	
	/// <summary>
	/// Position1 goes to Position3, Position3 to Position4, anything else to Position2. Position2
	/// stays put and clears canMove.
	/// </summary>
	private float MoveRightLevel2()
	{
		
		float col = 0;
		
		if( column == ConstVars.klvl2Position2 ){
			
			canMove = false;
			col = ConstVars.klvl2Position2;
			
		}else if(column == ConstVars.klvl2Position1){
			
			col = ConstVars.klvl2Position3;
			
		}else if(column == ConstVars.klvl2Position3){
			
			col = ConstVars.klvl2Position4;
			
		}else{
			col = ConstVars.klvl2Position2;
		}

		return col;
	}
	
	/// <summary>
	/// Lerps the piece and bubble toward the destination, then drops the head of swipeGarbageItems,
	/// which assumes this piece is that head.
	/// </summary>
	IEnumerator MoveTo(Vector3 destination)
	{

		float timeEllapsed = 0;
		
		Vector3 origin = transform.position;

		while(timeEllapsed < movementTime)
		{
			transform.position = Vector3.Lerp(origin, destination, timeEllapsed/movementTime);
			if(garbageBubbleHolder){
				garbageBubbleHolder.transform.position = Vector3.Lerp(origin, destination, timeEllapsed/movementTime);
			}
			
			timeEllapsed += lerpTime;
			
			yield return new WaitForSeconds(lerpTime);
		}

		GameManagerSingleton.instance.swipeGarbageItems.RemoveAt(0);

		if(isTuto){
			createShadowPathDown();
		}
		
	}

	void moveGarbageSideways()
	{
		if(moveGarbage){
			
			// Slides at 17 units/s toward column. MoveTowards lands exactly on the target, so the
			// equality check below does end the slide.
			Vector3 destination = new Vector3(column, transform.position.y, transform.position.z);

			float swipeSpeed = 17 * Time.deltaTime;

			transform.position = Vector3.MoveTowards(transform.position, destination, swipeSpeed);

			if(garbageBubbleHolder){
				garbageBubbleHolder.transform.position = Vector3.MoveTowards(garbageBubbleHolder.transform.position, destination, swipeSpeed);
			}

			// On arrival the column is recorded and linking is re-evaluated. In the tutorial the
			// head of the swipe list is dropped and the downward hint starts.
			if(transform.position.x == column){
				moveGarbage = false;
				swipeToColumn = column;

				manageLinkToBottomGarbage();

				if(isTuto){
					GameManagerSingleton.instance.swipeGarbageItems.RemoveAt(0);
					createShadowPathDown();
				}
				
			}
		}
	}

	/// <summary>
	/// Builds chains of same-tag pieces in one column along swipeGarbageItems. Piece 1 links when
	/// it matches piece 0; pieces 2 to 4 also need the piece before them to be linked. For example,
	/// three GarbageType2 pieces settling at klvl2Position2 in list order link pieces 1 and 2.
	/// </summary>
	public void manageLinkToBottomGarbage()
	{
		switch(GameManagerSingleton.instance.swipeGarbageItems.IndexOf(this))
		{
			case 0:
				try{
					// The head links its follower. ElementAt throws when the list has only one
					// entry, and the catch just logs it.
					GarbageItem garbageItemAtIndexOne = GameManagerSingleton.instance.swipeGarbageItems.ElementAt(1);
					
					if(garbageItemAtIndexOne != null){
						string garbageOneTag = getGarbageListItem(1).tag;
						float garbageOneColumn = getGarbageListItem(1).column;
						
						if( garbageOneTag == tag && garbageOneColumn == column){
							garbageItemAtIndexOne.linkToBottomGarbage = true;
						}
					}
					
				} catch (Exception e) {
					Debug.Log("Garbage at index null" + e);
				}


				break;
			case 1:

				string garbageZeroTag = getGarbageListItem(0).tag;
				float garbageZeroColumn = getGarbageListItem(0).column;

				if( garbageZeroTag == tag && garbageZeroColumn == column){
					linkToBottomGarbage = true;
				}
				break;

			case 2:

				string garbageOneLocalTag = getGarbageListItem(1).tag;
				float garbageOneLocalColumn = getGarbageListItem(1).column;
				bool garbageOneLInkedToBottom = getGarbageListItem(1).linkToBottomGarbage;

				if( garbageOneLocalTag == tag && garbageOneLInkedToBottom && garbageOneLocalColumn == column){
					linkToBottomGarbage = true;
				}
				break;
			case 3:

				string garbageTwoTag = getGarbageListItem(2).tag;
				float garbageTwoColumn = getGarbageListItem(2).column;
				bool garbageTwoLInkedToBottom = getGarbageListItem(2).linkToBottomGarbage;
				
				if( garbageTwoTag == tag && garbageTwoLInkedToBottom && garbageTwoColumn == column){
					linkToBottomGarbage = true;
				}
				break;
			case 4:

				string garbageThreeTag = getGarbageListItem(3).tag;
				float garbageThreeColumn = getGarbageListItem(3).column;
				bool garbageThreeLInkedToBottom = getGarbageListItem(3).linkToBottomGarbage;
				
				if( garbageThreeTag == tag && garbageThreeLInkedToBottom && garbageThreeColumn == column){
					linkToBottomGarbage = true;
				}
				break;
		}
			
	}
	
	/// <summary>
	/// Ignored while accelerated or already sliding. A new slide removes any tutorial shadow.
	/// </summary>
	private void MoveItemSideways(float columnNumber)
	{
		
		if(!isAccelerated){
			if(!moveGarbage){
				moveGarbage = true;
				destroyShadowGarbage();
				column = columnNumber;
			}
		}
		
	}
	
	
	/// <summary>
	/// Starts the coroutine by name, so renaming MoveToMerge breaks this call silently.
	/// </summary>
	private void MergeItemCombo(Vector3 destination)
	{
		StartCoroutine("MoveToMerge",destination);
	}
	
	IEnumerator MoveToMerge(Vector3 destination)
	{
		
		float timeEllapsed = 0;
		
		Vector3 origin = transform.position;
		
		while(timeEllapsed < movementTime)
		{
			transform.position = Vector3.Lerp(origin, destination, timeEllapsed/movementTime);
			
			timeEllapsed += lerpTime;
			
			yield return new WaitForSeconds(lerpTime);
		}
		
		// Update overwrites speed from gameSpeed for non-accelerated pieces, so this stop holds
		// only for accelerated ones.
		speed = 0;
		
	}

	private void MoveItemDownwards()
	{
		if(isArcFinished){
			
			// Translate uses local space. The bubble and any acceleration effect get the same
			// offset so they stay attached.
			Vector3 temp = new Vector3(0,  speed * Time.deltaTime, 0);
			transform.Translate(temp);

			if(garbageBubbleHolder){
				garbageBubbleHolder.transform.Translate(temp);
			}

			if(accelFxHolder){
				accelFxHolder.transform.Translate(0,  speed * Time.deltaTime, 0);
			}
		}
	}
	
	
	/// <summary>
	/// Casts upward from the pointer's world position. When it hits a GarbageType5 collider and
	/// this is the head of garbageItemsHolder, this piece leaves the list and the hit object is
	/// destroyed.
	/// </summary>
	void SwipeGarbageUp()
	{
		Vector2 rayPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		
		RaycastHit2D hit = Physics2D.Raycast(rayPos, Vector2.up);
		
		if(hit.collider != null){
			
			if(hit.collider.tag == "GarbageType5"){
				if(GameManagerSingleton.instance.garbageItemsHolder[0].GetInstanceID() == GetInstanceID()){
					GameManagerSingleton.instance.garbageItemsHolder.Remove(this);
					Destroy(hit.collider.gameObject);
				}
				
			}
		}
	}
	
	/// <summary>
	/// Any tag other than types 1 to 3 plays the blue animation.
	/// </summary>
	void playGarbageAccelColor()
	{
		if(tag == "GarbageType1"){
			accelFxHolder.GetComponent<Animator>().Play("AccelAnimationGreen");
		}else if(tag == "GarbageType2"){
			accelFxHolder.GetComponent<Animator>().Play("AccelAnimationRed");
		}else if(tag == "GarbageType3"){
			accelFxHolder.GetComponent<Animator>().Play("AccelAnimationYellow");
		}else{
			accelFxHolder.GetComponent<Animator>().Play("AccelAnimationBlue");
		}
		
	}

	private void setGarbageBubbleColor()
	{
		// Level 3 uses sprite 4 at 0.8 scale for every tag, so garbageBubbles needs at least five
		// entries there.
		if(GameManagerSingleton.instance.level == 3){
			garbageBubbleHolder.GetComponent<SpriteRenderer>().sprite = garbageBubbles[4];
			garbageBubbleHolder.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		}else if(tag == "GarbageType1"){
			garbageBubbleHolder.GetComponent<SpriteRenderer>().sprite = garbageBubbles[0];
		}else if(tag == "GarbageType2"){
			garbageBubbleHolder.GetComponent<SpriteRenderer>().sprite = garbageBubbles[1];
		}else if(tag == "GarbageType3"){
			garbageBubbleHolder.GetComponent<SpriteRenderer>().sprite = garbageBubbles[2];
		}else{
			garbageBubbleHolder.GetComponent<SpriteRenderer>().sprite = garbageBubbles[3];
		}
	}

	/// <summary>
	/// Uses garbageItemsHolder order. If this piece is the head, totalCombo resets to 1 and the
	/// piece switches to swipeDownSpeed with an effect. The loop then walks the following pieces
	/// while they share the head's tag and column, stopping at the first mismatch. If this piece is
	/// reached in that run, it raises scoreMultiplier and totalCombo and accelerates itself.
	/// </summary>
	void SwipeGarbageDown()
	{

		destroyShadowGarbage();

		int garbageItemCount = GameManagerSingleton.instance.garbageItemsHolder.Count;

		if(garbageItemCount > 0){

			GarbageItem firstItemInList = GameManagerSingleton.instance.garbageItemsHolder[0];
			GarbageItem garbageItemAccelerator = firstItemInList;
			if(firstItemInList.GetInstanceID() == GetInstanceID()){

				GameManagerSingleton.instance.totalCombo = 1;
		
				// The speed check keeps a repeated swipe from spawning a second effect.
				if(!firstItemInList.isAccelerated && speed != swipeDownSpeed){
					
					firstItemInList.isAccelerated = true;
					speed = swipeDownSpeed;
					// An immediate step, so the piece starts moving in the same frame.
					transform.Translate(0,  speed * Time.deltaTime, 0);
					accelFxHolder = Instantiate(accelFX, transform.position, Quaternion.identity);

					playGarbageAccelColor();

				}
			}
			
			if(garbageItemCount > 1){
				bool breakLoop = false;
				for(int i = 1; i != garbageItemCount; i++ ){
					GarbageItem garbageItemCheck = GameManagerSingleton.instance.garbageItemsHolder[i];
					
					if(firstItemInList.tag == garbageItemCheck.tag && firstItemInList.column == garbageItemCheck.column){
						
						if( garbageItemCheck.GetInstanceID() == GetInstanceID() && firstItemInList.column == column ){

							GameManagerSingleton.instance.scoreMultiplier++;
							GameManagerSingleton.instance.totalCombo++;

							if(!garbageItemCheck.isAccelerated){
								
								garbageItemCheck.isAccelerated = true;
								speed = swipeDownSpeed;
								transform.Translate(0,  speed * Time.deltaTime, 0);
							}
							
							firstItemInList = garbageItemCheck;
						}
					}else{
						breakLoop = true;
					}
					if(breakLoop){
						break;
					}
				}

				//Reset the combo streak when no combo was made.
				if(GameManagerSingleton.instance.totalCombo == 1){
					GameManagerSingleton.instance.comboStreak = 0;
				}

			}
		
		}

		
	}
	
	private void OnTriggerEnter2D(Collider2D other)
	{

		if(!isRain){
			// Contact with another GarbageItem returns here, so the checks below only ever see
			// other kinds of objects.
			if(other.GetComponent<GarbageItem>() != null)
			{
				return;
			}

			if( other.gameObject.tag == "boxCollider" ){

				// In tutorial state 1 the first hit on the box spawns one extra piece through
				// CreateGarbageItemAtIndex(2, 2). tutoStateTwoCombo keeps that spawn to once, and
				// every hit slows the game to -0.5.
				if(GameManagerSingleton.instance.isTuto){
					if(GameManagerSingleton.instance.tutoState == 1 && !GameManagerSingleton.instance.tutoStateTwoCombo)
					{
						GameManagerSingleton.instance.CreateGarbageItemAtIndex(2,2);
						GameManagerSingleton.instance.tutoStateTwoCombo = true;
						GameManagerSingleton.instance.gameSpeed = -0.5f;

					}else{
						GameManagerSingleton.instance.gameSpeed = -0.5f;
					}
				}
			
			}else if(column != 0){
				GarbageItem shadowGarbageItem = other.gameObject.GetComponent<GarbageItem>();
				if(shadowGarbageItem && shadowGarbageItem.isShadow){
					return;
				}
				
				GarbageItem garbageItem = other.gameObject.GetComponent<GarbageItem>();
				
				if(garbageItem != null){
					
					if(garbageItem.isArcFinished){
						removeGarbageFromScene();
					}
					
				}else{
					// A piece at a side column that touches a TrashCan is consumed.
					TrashCan trashCan = other.gameObject.GetComponent<TrashCan>();
					if(trashCan != null){
						removeGarbageFromScene();
					}
				}
			}else if(other.gameObject.tag == "floorCollider"){
				
				// Checked only for pieces still in the centre, since side-column pieces take the
				// branch above. A centre piece reaching the floor ends the game.
				ScreenSetup mainScript = GameObject.Find("Background").GetComponent<ScreenSetup>();
				mainScript.TriggerGameOver();
				
			}
		}
	}
	
	/// <summary>
	/// Removes the piece from both shared lists before destroying it and its attached effects.
	/// </summary>
	private void removeGarbageFromScene()
	{
		isAccelerated = false;
		GameManagerSingleton.instance.garbageItemsHolder.Remove(this);
		if(GameManagerSingleton.instance.swipeGarbageItems.Count > 0){
			GameManagerSingleton.instance.swipeGarbageItems.Remove(this);
		}
		
		if(garbageBubbleHolder){
			Destroy(garbageBubbleHolder);
		}

		Destroy(accelFxHolder);
		Destroy(gameObject);
	}

	public void removeBubblesFromGarbage()
	{
		if(garbageBubbleHolder){
			Destroy(garbageBubbleHolder);
		}
	}

	private void checkCombo()
	{
	}


	/// <summary>
	/// Instantiating the component clones the whole GameObject. The clone sits at x = 0 at this
	/// piece's height, half transparent, and flagged as a shadow.
	/// </summary>
	public void createShadowPath(){
		if(canCreateShadow){
			GarbageItem tempGarbage = gameObject.GetComponent<GarbageItem>();
			shadowGarbage = GameObject.Instantiate(tempGarbage, new Vector3(0, transform.position.y, transform.position.z), Quaternion.identity);
			
			shadowGarbage.column = tempGarbage.column;

			shadowGarbage.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.5f);
			shadowGarbage.isShadow = true;
			
		}
	}

	private void moveShadowGarbageSideWays()
	{

		// Moves the hint 2 units/s sideways, left in states 0 and 2 and right in state 1, while
		// falling at this piece's speed.
		if(isTuto && shadowGarbage != null && !shadowGarbage.isShadowDown){
			int tutoState = GameManagerSingleton.instance.tutoState;
			
			float xPos = 0;
			float xColumn = 0;
			
			if(tutoState == 0 || tutoState == 2){
				xPos = -2f;
				xColumn = -2.1f;
			}else{
				xPos = 2f;
				xColumn = 2.1f;
			}
			
			Vector3 temp = new Vector3(xPos * Time.deltaTime,  speed * Time.deltaTime, 0);
			shadowGarbage.transform.Translate(temp);

			checkShadowGarbagePosition(tutoState, xColumn);
		}

	}
	
	/// <summary>
	/// Once the hint passes ±2.1 it is replaced by a fresh one at the centre, so the hint loops.
	/// </summary>
	public void checkShadowGarbagePosition(int tutoState,float columnNumber)
	{
		if(tutoState == 0 || tutoState == 2){
			if(shadowGarbage.transform.position.x < columnNumber){
				destroyShadowGarbage();
				createShadowPath();
			}
		}else{
			if(shadowGarbage.transform.position.x > columnNumber){
				destroyShadowGarbage();
				createShadowPath();
			}
		}
	}
	
	/// <summary>
	/// Runs only while the piece is above y = -1. It clones the piece, slides the clone down to y =
	/// -3, and passes itself as the callback, so the hint repeats until the piece drops below -1.
	/// </summary>
	private void createShadowPathDown(){
		if(canCreateShadowDown){
			
			GarbageItem tempGarbage = gameObject.GetComponent<GarbageItem>();
			
			if(tempGarbage.transform.position.y > -1){
				shadowGarbage = GameObject.Instantiate(tempGarbage, tempGarbage.transform.position, Quaternion.identity);
				shadowGarbage.isShadow = true;
				shadowGarbage.isShadowDown = true;
				shadowGarbage.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.5f);
				methodCall = new ShadowGarbageDel(createShadowPathDown);
				
				Vector3 destination = new Vector3(transform.position.x, -3, 0);
				
				StartCoroutine(MoveShadowGarbage(destination, methodCall));
				
			}

		}
	}

	/// <summary>
	/// The lerp step is local: 0.001 for sideways hints and 0.0025 for downward ones, which gives
	/// about 20 steps for a downward hint. Each WaitForSeconds lasts at least one frame, so the
	/// real duration depends on frame rate.
	/// </summary>
	IEnumerator MoveShadowGarbage(Vector3 destination, ShadowGarbageDel callBack)
	{
		float timeEllapsed = 0;
		
		Vector3 origin = shadowGarbage.transform.position;
		
		float lerpTime = .001f;

		if(shadowGarbage.isShadowDown){
			lerpTime = .0025f;
		}

		// If the shadow is destroyed elsewhere, the loop ends, the callback is skipped, and the
		// hint cycle stops.
		while(shadowGarbage != null  && timeEllapsed < movementTime)
		{
			if(!shadowGarbage.isShadowDown){
				// A sideways hint keeps following the piece's current height.
				destination = new Vector3(destination.x, transform.position.y, 0);
			}

			shadowGarbage.transform.position = Vector3.Lerp(origin, destination, timeEllapsed/movementTime);
			timeEllapsed += lerpTime;

			yield return new WaitForSeconds(lerpTime);
		}

		if(shadowGarbage != null && shadowGarbage.isShadowDown){
			yield return new WaitForSeconds(.3f);
		}

		if(shadowGarbage != null){
			Destroy(shadowGarbage.gameObject);
			//after a point call back 
			callBack();
		}
		
	}

	/// <summary>
	/// Needs a bubble, since garbageBubbleHolder is used without a check.
	/// </summary>
	public void setShadowColor(Color color)
	{

		gameObject.GetComponent<SpriteRenderer>().color = color;
		garbageBubbleHolder.GetComponent<SpriteRenderer>().color = color;
	}

	private void destroyShadowGarbage()
	{

		if(shadowGarbage != null){
			Destroy(shadowGarbage.gameObject);
		}
		
	}

	/// <summary>
	/// Indexes the list directly, so an index past its end throws.
	/// </summary>
	private GarbageItem getGarbageListItem(int itemIndex)
	{
		return GameManagerSingleton.instance.swipeGarbageItems[itemIndex];
	}
}
