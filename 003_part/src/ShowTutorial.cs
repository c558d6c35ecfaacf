/*
 * Shows a tutorial text box while FirstVars.tutorialOver is false and hides it otherwise. Start
 * switches the backdrop and text objects on or off and then lays out the box through
 * ShowTutMessage, which can also replace the label text. SetMessageAlignment sizes the frame from
 * boxWidth and boxHeigth, places the label relative to the frame, and sets the anchor side and
 * backdrop offset for the chosen side. ShowTutMessageAnyway shows the box regardless of the
 * tutorial flag, and Deactivate hides it.
 */
using System;
using UnityEngine;

[Serializable]
public class ShowTutorial : MonoBehaviour
{
	public ShowTutorial()
	{
		// -1 is outside the literal side numbers 0 to 8 that SetMessageAlignment tests.
		initialSide = -1;
	}
	
	public GameObject textItself;
	
	public GameObject textBackdrop;
	
	public UILabel textLabel;
	
	public UIAnchor textAnchor;
	
	public UISprite boxFrame;
	
	/// <summary>
	/// boxWidth and boxHeigth become the frame's x and y scale and also drive the label width and
	/// the backdrop offsets.
	/// </summary>
	public int boxWidth;
	
	public int boxHeigth;
	
	public int initialSide;
	
	
	public virtual void Awake()
	{
	}
	
	public virtual void Start()
	{
		if (FirstVars.tutorialOver)
		{
			if (textBackdrop)
			{
				textBackdrop.SetActive(false);
			}
			if (textItself)
			{
				textItself.SetActive(false);
			}
		}
		else
		{
			if (textBackdrop)
			{
				textBackdrop.SetActive(true);
			}
			if (textItself)
			{
				textItself.SetActive(true);
			}
			// Passing null keeps the label's current text, because ShowTutMessage only overwrites
			// it when the message is non-empty.
			ShowTutMessage(null, initialSide);
		}
	}
	
	public virtual void ShowTutMessage(string tutMessage, int whichSide)
	{
		if (textBackdrop)
		{
			// A finished tutorial hides only the backdrop here; the text object is left as it is.
			if (FirstVars.tutorialOver)
			{
				textBackdrop.SetActive(false);
			}
			else
			{
				// Layout needs the label, anchor and frame, because SetMessageAlignment uses them
				// without checks.
				if (textLabel && textAnchor && boxFrame)
				{
					if (!string.IsNullOrEmpty(tutMessage))
					{
						textLabel.text = tutMessage;
					}
					SetMessageAlignment(whichSide);
				}
			}
		}
	}
	
	/// <summary>
	/// Ignores tutorialOver and activates both objects before laying out with initialSide.
	/// textLabel, textAnchor and boxFrame must be assigned, since SetMessageAlignment uses them
	/// unchecked.
	/// </summary>
	public virtual void ShowTutMessageAnyway()
	{
		if (textBackdrop)
		{
			textBackdrop.SetActive(true);
		}
		if (textItself)
		{
			textItself.SetActive(true);
		}
		SetMessageAlignment(initialSide);
	}
	
	/// <summary>
	/// Only hides the objects. A later ShowTutMessage while the tutorial is running reactivates the
	/// backdrop through SetMessageAlignment, but not textItself.
	/// </summary>
	public virtual void Deactivate()
	{
		if (textBackdrop)
		{
			textBackdrop.SetActive(false);
		}
		if (textItself)
		{
			textItself.SetActive(false);
		}
	}
	
	/// <summary>
	/// The frame scale is set to boxWidth by boxHeigth. The label gets a line width 170 less than
	/// boxWidth and sits 15 left of and 20 above the frame's local position. The side then picks
	/// the anchor and a backdrop offset built from a quarter of the box size plus fixed margins.
	/// For example, boxWidth 800 and boxHeigth 400 on BottomLeft put the backdrop at (210, 120).
	/// </summary>
	public virtual void SetMessageAlignment(int whichSide)
	{
		int widthScaleX = boxWidth;
		Vector3 sizeTemp2 = boxFrame.gameObject.transform.localScale;
		sizeTemp2.x = widthScaleX;
		boxFrame.gameObject.transform.localScale = sizeTemp2;
		int heightScaleY = boxHeigth;
		Vector3 sizeTemp = boxFrame.gameObject.transform.localScale;
		sizeTemp.y = heightScaleY;
		boxFrame.gameObject.transform.localScale = sizeTemp;
		// boxWidth must exceed 170 for the label to get a positive line width.
		textLabel.lineWidth = boxWidth - 170;
		float newX = boxFrame.gameObject.transform.localPosition.x - 15;
		Vector3 tempPos = textLabel.gameObject.transform.localPosition;
		tempPos.x = newX;
		textLabel.gameObject.transform.localPosition = tempPos;
		float newY = boxFrame.gameObject.transform.localPosition.y + 20;
		Vector3 tempPos1 = textLabel.gameObject.transform.localPosition;
		tempPos1.y = newY;
		textLabel.gameObject.transform.localPosition = tempPos1;
		print(whichSide);
		// Each branch accepts either the literal side number or the integer value of the matching
		// UIAnchor.Side member; the first match in this chain wins.
		if (whichSide == 0 || whichSide == (int)UIAnchor.Side.BottomLeft)
		{
			textAnchor.side = UIAnchor.Side.BottomLeft;
			// Integer division truncates, so a boxWidth of 810 gives 202 + 10 = 212.
			int newXPos = boxWidth / 4 + 10;
			Vector3 tempPos2 = textBackdrop.transform.localPosition;
			tempPos2.x = newXPos;
			textBackdrop.transform.localPosition = tempPos2;
			int newYPos = boxHeigth / 4 + 20;
			Vector3 tempPos3 = textBackdrop.transform.localPosition;
			tempPos3.y = newYPos;
			textBackdrop.transform.localPosition = tempPos3;
			textBackdrop.SetActive(true);
		}
		else
		{
			if (whichSide == 1 || whichSide == (int)UIAnchor.Side.Left)
			{
				textAnchor.side = UIAnchor.Side.Left;
				int newXPos = boxWidth / 4 + 10;
				Vector3 tempPos2 = textBackdrop.transform.localPosition;
				tempPos2.x = newXPos;
				textBackdrop.transform.localPosition = tempPos2;
				int newYPos = 0;
				Vector3 tempPos3 = textBackdrop.transform.localPosition;
				tempPos3.y = newYPos;
				textBackdrop.transform.localPosition = tempPos3;
				textBackdrop.SetActive(true);
				Debug.Log("Tut Box Left");
			}
			else
			{
				if (whichSide == 2 || whichSide == (int)UIAnchor.Side.TopLeft)
				{
					textAnchor.side = UIAnchor.Side.TopLeft;
					textBackdrop.SetActive(true);
					// TopLeft uses a quarter of the width with no margin and moves the backdrop
					// down by a quarter of the height.
					int newXPos = boxWidth / 4;
					Vector3 tempPos2 = textBackdrop.transform.localPosition;
					tempPos2.x = newXPos;
					textBackdrop.transform.localPosition = tempPos2;
					int newYPos = 0 - boxHeigth / 4;
					Vector3 tempPos3 = textBackdrop.transform.localPosition;
					tempPos3.y = newYPos;
					textBackdrop.transform.localPosition = tempPos3;
				}
				else
				{
					// Top only changes the anchor side, so the backdrop keeps whatever local
					// position it had before.
					if (whichSide == 3 || whichSide == (int)UIAnchor.Side.Top)
					{
						textAnchor.side = UIAnchor.Side.Top;
						textBackdrop.SetActive(true);
					}
					else
					{
						if (whichSide == 4 || whichSide == (int)UIAnchor.Side.TopRight)
						{
							textAnchor.side = UIAnchor.Side.TopRight;
							// TopRight moves the backdrop left by a quarter of the width plus 190
							// and down by a quarter of the height plus 20; with 800 by 400 that is
							// (-390, -120).
							int newXPos = 0 - boxWidth / 4 - 190;
							Vector3 tempPos2 = textBackdrop.transform.localPosition;
							tempPos2.x = newXPos;
							textBackdrop.transform.localPosition = tempPos2;
							int newYPos = 0 - boxHeigth / 4 - 20;
							Vector3 tempPos3 = textBackdrop.transform.localPosition;
							tempPos3.y = newYPos;
							textBackdrop.transform.localPosition = tempPos3;
							textBackdrop.SetActive(true);
						}
						else
						{
							if (whichSide == 5 || whichSide == (int)UIAnchor.Side.Right)
							{
								textAnchor.side = UIAnchor.Side.Right;
								int newXPos = 0 - boxWidth / 4 - 10;
								Vector3 tempPos2 = textBackdrop.transform.localPosition;
								tempPos2.x = newXPos;
								textBackdrop.transform.localPosition = tempPos2;
								int newYPos = 0;
								Vector3 tempPos3 = textBackdrop.transform.localPosition;
								tempPos3.y = newYPos;
								textBackdrop.transform.localPosition = tempPos3;
								textBackdrop.SetActive(true);
								Debug.Log("Tut Box Right");
							}
							else
							{
								if (whichSide == 6 || whichSide == (int)UIAnchor.Side.BottomRight)
								{
									textAnchor.side = UIAnchor.Side.BottomRight;
									int newXPos = 0 - boxWidth / 4 + 10;
									Vector3 tempPos2 = textBackdrop.transform.localPosition;
									tempPos2.x = newXPos;
									textBackdrop.transform.localPosition = tempPos2;
									int newYPos = boxHeigth / 4 + 20;
									Vector3 tempPos3 = textBackdrop.transform.localPosition;
									tempPos3.y = newYPos;
									textBackdrop.transform.localPosition = tempPos3;
									textBackdrop.SetActive(true);
								}
								else
								{
									if (whichSide == 7 || whichSide == 6)
									{
										// Bottom, like Top, leaves the backdrop's previous offset
										// in place.
										textAnchor.side = UIAnchor.Side.Bottom;
										textBackdrop.SetActive(true);
									}
									else
									{
										if (whichSide == 8 || whichSide == 7)
										{
											// Center zeroes the backdrop offset so the box sits on
											// the anchor itself.
											textAnchor.side = UIAnchor.Side.Center;
											int newXPos = 0;
											Vector3 tempPos2 = textBackdrop.transform.localPosition;
											tempPos2.x = newXPos;
											textBackdrop.transform.localPosition = tempPos2;
											int newYPos = 0;
											Vector3 tempPos3 = textBackdrop.transform.localPosition;
											tempPos3.y = newYPos;
											textBackdrop.transform.localPosition = tempPos3;
											textBackdrop.SetActive(true);
										}
										else
										{
											// Any side that matches no branch hides the backdrop,
											// while the text object keeps its current state.
											textBackdrop.SetActive(false);
											Debug.Log("Disable Tut Box");
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}
	
}
