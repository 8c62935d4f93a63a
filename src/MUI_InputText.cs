/*
 * A single-line text field drawn with a TextMesh that is clipped to a measured width and scrolled
 * so the cursor stays visible. Click starts ReadKbdInputCoroutine, or on touch devices with
 * onlySoftwareKeyboard hands off to a nearby MUI_Show_ScreenKeyboard. The coroutine reads the
 * platform touch keyboard, Input.inputString or characters queued by AddScreenKeyboardInput, keeps
 * the text split around the cursor and calls SetText on each change. SetText stores the value,
 * masks passwords, picks firstVisibleTextIndex, places the cursor and trims the shown text using
 * per-character widths cached by GetCharWidth. The static currentInputOwner lets one field edit at
 * a time, and CloseKeyboard ends editing and redraws from the first character.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MUI_InputText:MonoBehaviour
{
	public TextMesh textMesh;
	public string touchScreenKbdPlaceholderText = string.Empty;
	public bool onlySoftwareKeyboard;
	public bool emailInput;
	public bool passwordInput;
	public bool hideTouchScreenKbdInput;
	
	//if true then don't use touch kbd and use MUI_ScreenKeyboard instead, field synchronized from owner
	protected bool isInputOfScreenKeyboard;
	
	/// <summary>
	/// Field currently editing, shared by all instances; a new edit session closes the previous
	/// owner first.
	/// </summary>
	protected static MUI_InputText currentInputOwner = null;
	
	/// <summary>
	/// Characters queued by AddScreenKeyboardInput; the coroutine drains it each frame, treating
	/// '\b' as backspace and '\n' or '\r' as the end of input.
	/// </summary>
	protected string screenKeyboardInput = string.Empty;
	
	protected bool initialized;
	protected bool selected;
	/// <summary>
	/// Frames since the last Down or Click; Update counts it up so the click that opened the field
	/// does not immediately close it.
	/// </summary>
	protected int updatesSinceClick;
	
	protected TouchScreenKeyboard touchKeyboard;
	protected TextMesh textMeshCursor;
	protected float cursorSize;
	/// <summary>
	/// Time at which the cursor next toggles; Update sets it from cursorBlinkOnTime or
	/// cursorBlinkOffTime.
	/// </summary>
	protected float cursorSetBlinkTime;
	
	/// <summary>
	/// Time of the last arrow-key step; held arrows repeat every scrollSpeed seconds and the cursor
	/// stays shown within 2*scrollSpeed of it.
	/// </summary>
	protected float lastScrollKeyTime;
	protected float cursorBlinkOnTime = 0.8f;
	protected float cursorBlinkOffTime = 0.6f;
	protected float scrollSpeed = 0.15f;
	
	/// <summary>
	/// Widths keyed by char, in world units from the TextMesh renderer bounds; entries are added
	/// once and kept.
	/// </summary>
	protected Hashtable dictCharWidth = new Hashtable();
	
	protected string textVal = string.Empty;
	
	/// <summary>
	/// Counted down in Update, so with 1 Initialize runs on the first Update, after Awake and
	/// Start.
	/// </summary>
	protected int initializeDelay = 1;
	/// <summary>
	/// Visible width in world units: MUI_setup_TextArea.W times the x scale of every ancestor; 10
	/// until Initialize runs.
	/// </summary>
	protected float textMeshFieldWidth = 10.0f;
	/// <summary>
	/// Index into the displayed (possibly masked) string of the first character shown; SetText
	/// moves it to keep the cursor in view.
	/// </summary>
	protected int firstVisibleTextIndex;
	
	/// <summary>
	/// Click x offset from the text origin awaiting conversion to a cursor index by the coroutine;
	/// negative means none pending.
	/// </summary>
	protected float setClickCursorPos = -1.0f;
	
	/// <summary>
	/// Assigning moves the cursor to the end of the new value.
	/// </summary>
	public string text {
		get{ return textVal;}
		set{ SetText(value, value.Length);}
	}
	
	/// <summary>
	/// Called by MUI_ScreenKeyboard.Initialize; afterwards the field skips the platform keyboard,
	/// reads only AddScreenKeyboardInput, and outside clicks no longer close it.
	/// </summary>
	public void SetIsInputOfScreenKeyboard()
	{
		isInputOfScreenKeyboard = true;
	}
	
	public void AddScreenKeyboardInput(char c)
	{
		if(!isInputOfScreenKeyboard){
			Debug.LogError("AddScreenKeyboardInput - only for InputOfScreenKeyboard");
		}
		screenKeyboardInput += c;
	}
	
	/// <summary>
	/// Activating starts editing only when not already selected, so repeated calls don't start a
	/// second coroutine; deactivating ends editing.
	/// </summary>
	public void SetKeyboardInputActive(bool active)
	{
		if(active){
			if(!selected){
				Click();
			}
		}else{
			CloseKeyboard();
		}
	}
	
	void Awake()
	{
		// Disables the MUI_setup_TextArea on the text mesh; Initialize later reads only its W
		// width.
		MUI_setup_TextArea setupTextArea = textMesh.gameObject.GetComponent<MUI_setup_TextArea>();
		if(setupTextArea){
			setupTextArea.enabled = false;
		}else{
			Debug.LogError("MUI_setup_TextArea required for text size");
		}
	}

	void Start()
	{
		if(textMesh.alignment != TextAlignment.Left){
			Debug.LogError("textMesh - Alignment - supportowany tylko Left, inne nie mają sensu");
		}
		
		// Before Initialize this only stores textVal, because SetText returns early while
		// uninitialized.
		SetText(textVal, textVal.Length);
	}
	
	void Update ()
	{
		if(initializeDelay > 0){
			initializeDelay--;
			if(initializeDelay <= 0){
				Initialize();
			}
		}
		
		// Any new click ends editing once more than three updates have passed since this field was
		// pressed; presses on the field reset updatesSinceClick through Down or Click.
		if(selected && MUI_Input.WasNowClickDown() && updatesSinceClick > 3 && !isInputOfScreenKeyboard){
			//klikanie poza tekstowiskiem wylacza je
			CloseKeyboard();
		}
		
		if(textMeshCursor != null){
			// While an arrow key repeats, the cursor is held visible instead of blinking.
			bool scrollCursor = Time.time-lastScrollKeyTime < 2.0f*scrollSpeed;
			// Toggles when the scheduled time passes; after turning on it stays 0.8 s, after
			// turning off 0.6 s.
			if(Time.time-cursorSetBlinkTime > 0.0f || scrollCursor){
				textMeshCursor.gameObject.SetActive(!textMeshCursor.gameObject.activeSelf || scrollCursor);
				cursorSetBlinkTime = Time.time + (textMeshCursor.gameObject.activeSelf?cursorBlinkOnTime:cursorBlinkOffTime);
			}
		}
		
		updatesSinceClick++;
	}
	
	void Initialize()
	{
		if(initialized){
			return;
		}
		initialized = true;
		
		MUI_setup_TextArea setupTextArea = textMesh.gameObject.GetComponent<MUI_setup_TextArea>();
		if(setupTextArea){
			textMeshFieldWidth = setupTextArea.W;
			// Multiplies by the x scale of each ancestor of the text area; e.g. W 4 under parents
			// scaled 0.5 and 0.5 gives a width of 1.
			Transform scaleTransform = setupTextArea.transform.parent;
			while(scaleTransform){
				textMeshFieldWidth *= scaleTransform.localScale.x;
				scaleTransform = scaleTransform.parent;
			}
		}else{
			textMeshFieldWidth = 10.0f;
			Debug.LogError("MUI_setup_TextArea required for text size");
		}
		
		// Redraws the text stored before initialization now that widths can be measured.
		SetText(textVal, textVal.Length);
	}
	
	void OnDisable()
	{
		CloseKeyboard();
	}
	
	void OnDestroy()
	{
		CloseKeyboard();
	}
	
	void Down()
	{
		updatesSinceClick = 0;
	}
	
	/// <summary>
	/// Searches direct children only, not deeper descendants.
	/// </summary>
	protected MUI_Show_ScreenKeyboard GetShowKbdComponent(GameObject go)
	{
		foreach( Transform c in go.transform ){
			MUI_Show_ScreenKeyboard showComponent = c.GetComponent<MUI_Show_ScreenKeyboard>();
			if(showComponent != null){
				return showComponent;
			}
		}
		return null;
	}

	//input texta klika
	void Click()
	{
		updatesSinceClick = 0;
		// A click while editing records the x distance from the text origin, which the coroutine
		// turns into a cursor position on its next frame.
		if(selected){    //kursor
			setClickCursorPos = MUI_Input.hitPointMUI.x - textMesh.gameObject.transform.position.x;
		}else{     //otwieranie
			// Looks for a MUI_Show_ScreenKeyboard among this object's children, then among its
			// parent's children; without one, editing falls through to the coroutine.
			if(onlySoftwareKeyboard && TouchScreenKeyboard.isSupported){
				MUI_Show_ScreenKeyboard showKbdComponent = GetShowKbdComponent(gameObject);
				if(showKbdComponent==null && gameObject.transform.parent!=null){
					showKbdComponent = GetShowKbdComponent(gameObject.transform.parent.gameObject);
				}
				if(showKbdComponent!=null){
					showKbdComponent.Click();
					return;
				}
			}
			// Editing starts with the cursor at the end of the current text.
			StartCoroutine(ReadKbdInputCoroutine(textVal.Length));
		}
	}

	protected void CloseKeyboard()
	{
		// Does nothing unless editing, so the OnDisable and OnDestroy calls have no effect when
		// idle; clearing selected also makes a running coroutine leave its loop on its next frame.
		if(selected){
			if(touchKeyboard != null){
				touchKeyboard.active = false;
				touchKeyboard = null;
			}
			selected = false;
			DestroyCursor();
			
			// Resets scrolling so the closed field shows the text from its first character.
			firstVisibleTextIndex = 0;
			SetText(textVal, textVal.Length);
			
			if(currentInputOwner == this){
				currentInputOwner = null;
			}
		}
	}
	
	public string GetText()
	{
		return textVal;
	}
	
	//t = text; cursorPos = pozycja tuz za overInput.text.Length-pozycja tuz przed
	public void SetText(string t, int cursorPos)
	{
		textVal = t;
		
		if(!initialized){
			return;
		}
		int i;
		
		string txt = string.Empty;
		// Password fields display one asterisk per character, so widths and indices refer to the
		// masked string.
		if(passwordInput){
			for(i=0; i<textVal.Length; ++i){
				txt += "*";
			}
		}else{
			txt = textVal;
		}
		
		//validate
		if(firstVisibleTextIndex < 0){
			firstVisibleTextIndex = 0;
		}else if(firstVisibleTextIndex > txt.Length){
			firstVisibleTextIndex = txt.Length;
		}
		
		// E.g. index 8, cursorPos 7, field width 10 and chars 1 wide: the loop stops at index 3
		// after 5 units, leaving the cursor 4 chars in.
		if(cursorPos <= firstVisibleTextIndex){
			if(cursorPos > 0 && firstVisibleTextIndex > 0){
				float txtBefore = 0.0f;
				while(firstVisibleTextIndex > 0 && txtBefore < textMeshFieldWidth/2.0f){
					firstVisibleTextIndex--;
					txtBefore += GetCharWidth(txt[firstVisibleTextIndex], false);
				}
			}else{
				firstVisibleTextIndex = cursorPos;
			}
		}
		
		// From here cursorPos and txt are relative to the first visible character.
		cursorPos -= firstVisibleTextIndex;
		txt = txt.Substring(firstVisibleTextIndex);
		
		//CURSOR
		if(textMeshCursor != null){
			if(cursorPos < 0){
				cursorPos = 0;
			}
			if(cursorPos > txt.Length){
				cursorPos = txt.Length;
			}
			float cursorPosX = 0.0f;
			for(i=0; i<cursorPos; ++i){
				cursorPosX += GetCharWidth(txt[i], false);
			}
			// If the cursor lies past the right edge, scrolls right one char at a time;
			// firstVisibleTextIndex keeps the result for the next call.
			while(cursorPosX > textMeshFieldWidth && txt.Length>0){
				cursorPosX -= GetCharWidth(txt[0], false);
				txt = txt.Substring(1);
				firstVisibleTextIndex++;
			}
			
			Vector3 pos = textMesh.gameObject.transform.position;
			// Offsets by half the cursor glyph width so the bar is centred on the character
			// boundary.
			pos.x += cursorPosX - cursorSize/2.0f;
			textMeshCursor.transform.position = pos;
		}
		
		float visibleWidth = GetTextWidth(txt, false);
		// Trims from the end so the TextMesh shows only what fits.
		while(visibleWidth > textMeshFieldWidth && txt.Length>0){
			visibleWidth -= GetCharWidth(txt[txt.Length-1], false);
			txt = txt.Remove(txt.Length-1);
		}
		
		textMesh.text = txt;
	}
	
	//ile pikseli zajmuje char
	protected float GetCharWidth(char c, bool restoreOldText)
	{
		if(dictCharWidth.ContainsKey(c)){
			return (float)dictCharWidth[c];
		}
		
		string oldTxt = string.Empty;
		if(restoreOldText){
			oldTxt = textMesh.text;
		}
		
		float charW;
		
		if(c == ' '){					//You'll have to write special code for spaces, as the offset between two "a" characters does not equal the offset between an "a" character and an " "
			textMesh.text = "a";
			float w = textMesh.renderer.bounds.size.x;
			textMesh.text = "a a";
			// E.g. 'a' 0.4 wide and "a a" 1.1 wide gives a space width of 0.3.
			charW = (textMesh.renderer.bounds.size.x-2.0f*w);
		}else{
			textMesh.text = string.Empty+c;
			charW = textMesh.renderer.bounds.size.x;
		}
		
		// Add cannot meet a duplicate here because a cached char returns above.
		dictCharWidth.Add(c, charW);
		
		if(restoreOldText){
			textMesh.text = oldTxt;
		}
		
		return charW;
	}
	
	/// <summary>
	/// Sums per-character widths with no kerning; restoreOldText is passed on only for the final
	/// character.
	/// </summary>
	protected float GetTextWidth(string txt, bool restoreOldText)
	{
		float txtW = 0.0f;
		for(int i=0; i<txt.Length; ++i){
			txtW += GetCharWidth(txt[i], restoreOldText && i==(txt.Length-1));
		}
		return txtW;
	}
	
	/// <summary>
	/// Clones the text mesh so the cursor shares its font, material and scale, shows '|' and
	/// records its width for centring; it starts hidden until Update's blink turns it on.
	/// </summary>
	protected void CreateCursor()
	{
		if(textMeshCursor != null){
			return;
		}
		textMeshCursor = ((Instantiate(textMesh.gameObject, textMesh.gameObject.transform.position, textMesh.gameObject.transform.rotation)) as GameObject).GetComponent<TextMesh>();
		textMeshCursor.name = "Cursor";
		textMeshCursor.gameObject.transform.parent = textMesh.gameObject.transform.parent;
		textMeshCursor.gameObject.transform.localScale = textMesh.gameObject.transform.localScale;
		textMeshCursor.text = "|";
		cursorSize = textMeshCursor.renderer.bounds.size.x;
		textMeshCursor.gameObject.SetActive(false);
	}
	
	protected void DestroyCursor()
	{
		if(textMeshCursor != null){
			Destroy(textMeshCursor.gameObject);
			textMeshCursor = null;
		}
	}

	//czyta input z klawiatury zewnetrznej
	IEnumerator ReadKbdInputCoroutine(int initCursorPos)
	{
		if(currentInputOwner != null){
			currentInputOwner.CloseKeyboard();
		}
		
		string oldText = textVal;
		selected = true;
		currentInputOwner = this;
		
		CreateCursor();
		
		if(initCursorPos < 0){
			initCursorPos = 0;
		}
		if(initCursorPos > textVal.Length){
			initCursorPos = textVal.Length;
		}
		firstVisibleTextIndex = 0;
		// Draws with the cursor at the end while the editing split uses initCursorPos; Click
		// always passes the full length, so both agree.
		SetText(textVal, textVal.Length);
		
		string textBeforeCursor = oldText.Substring(0, initCursorPos);
		string textAfterCursor = oldText.Substring(initCursorPos, oldText.Length - initCursorPos);
		
		if(!isInputOfScreenKeyboard && TouchScreenKeyboard.isSupported){
			string placeholderTxt = string.Empty;
			if(touchScreenKbdPlaceholderText.Length > 0 && CloudSave_GameInterface.instance!=null){
				placeholderTxt = CloudSave_GameInterface.instance.TranslateText(touchScreenKbdPlaceholderText);
			}
			
			TouchScreenKeyboard.hideInput = hideTouchScreenKbdInput;
			touchKeyboard = TouchScreenKeyboard.Open(textBeforeCursor, emailInput?TouchScreenKeyboardType.EmailAddress:TouchScreenKeyboardType.Default, false, false, false, passwordInput, placeholderTxt);
			yield return new WaitForSeconds(0.3f);	//probably android bug. card.io return empty string at start if lose focus
			if(touchKeyboard != null){
				touchKeyboard.text = textBeforeCursor;
			}
		}
		
		// With visible touch input the platform keyboard edits the whole text; its text is written
		// back only when done reports true, otherwise the old value stays.
		if(touchKeyboard != null && !hideTouchScreenKbdInput){	//uzywanie systemowej touch kbd
			while(selected && touchKeyboard.active){
				yield return null;
			}
			
			if(touchKeyboard != null && touchKeyboard.done){
				SetText(touchKeyboard.text, touchKeyboard.text.Length);
			}
		}else{
			// Polls each frame: with a hidden-input touch keyboard its text becomes everything
			// before the cursor; otherwise typed characters and arrow, Home/Up, End/Down and
			// Delete keys edit the split text.
			bool stop = false;
			while(selected && !stop && (touchKeyboard==null || touchKeyboard.active)){
				string textBefore = textBeforeCursor;
				string textAfter = textAfterCursor;
				
				if(touchKeyboard!=null){
					textBeforeCursor = touchKeyboard.text;
				}else{
					//input
					string prevInputLines;
					
					if(isInputOfScreenKeyboard){
						// Queued screen-keyboard input is cleared once read, so each char is
						// applied once.
						prevInputLines = screenKeyboardInput;
						screenKeyboardInput = string.Empty;
					}else{
						prevInputLines = Input.inputString;
					}
					
					int i=0;
					for(; i<prevInputLines.Length; ++i){
						char prevInput = prevInputLines[i];
						if(prevInput == '\b'){
							if(textBeforeCursor.Length!=0){
								textBeforeCursor = textBeforeCursor.Substring(0, textBeforeCursor.Length-1);
							}
						}else if((prevInput == '\n') || (prevInput == '\r')){	//enter/return
							// Characters after Enter in the same frame are dropped, and the loop
							// exits after this frame's update.
							stop = true;
							break;
						}else{
							textBeforeCursor += prevInput;
						}
					}
					
					//scrollowanie kursora
					if(Input.GetKeyDown(KeyCode.LeftArrow) || (Input.GetKey(KeyCode.LeftArrow) && Time.time-lastScrollKeyTime > scrollSpeed)){
						lastScrollKeyTime = Time.time;
						if(textBeforeCursor.Length>0){
							textAfterCursor = textBeforeCursor.Substring(textBeforeCursor.Length-1) + textAfterCursor;
							textBeforeCursor = textBeforeCursor.Remove(textBeforeCursor.Length-1);
						}
					}else if(Input.GetKeyDown(KeyCode.RightArrow) || (Input.GetKey(KeyCode.RightArrow) && Time.time-lastScrollKeyTime > scrollSpeed)){
						lastScrollKeyTime = Time.time;
						if(textAfterCursor.Length>0){
							textBeforeCursor += textAfterCursor.Substring(0, 1);
							textAfterCursor = textAfterCursor.Substring(1);
						}
					}else if(Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.Home)){
						textAfterCursor = textBeforeCursor + textAfterCursor;
						textBeforeCursor = string.Empty;
					}else if(Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.End)){
						textBeforeCursor = textBeforeCursor + textAfterCursor;
						textAfterCursor = string.Empty;
					}else if(Input.GetKeyDown(KeyCode.Delete)){
						if(textAfterCursor.Length > 0){
							textAfterCursor = textAfterCursor.Substring(1);
						}
					}
				}
				
				// Converts a pending click offset to a char index by walking visible widths; a
				// char counts only if the click is past its middle. E.g. widths 1, click at 1.4:
				// char 0 counts, char 1 stops (1.5 >= 1.4), giving index 1.
				if(setClickCursorPos >= 0.0f){
					float cursorPosX = 0.0f;
					int i=0;
					// Saved and restored because GetCharWidth may overwrite textMesh.text while
					// measuring.
					string currTextMesh = textMesh.text;
					while(i<textMesh.text.Length && cursorPosX<setClickCursorPos){
						float cw = GetCharWidth(textMesh.text[i], false);
						if((cursorPosX + cw/2.0f) >= setClickCursorPos){	//nie dolicza
							break;
						}
						cursorPosX += cw;
						++i;
					}
					setClickCursorPos = -1.0f;
					textMesh.text = currTextMesh;
					
					// Adds the scroll offset to get an index into the full text.
					int newCursorPos = firstVisibleTextIndex + i;
					
					// Moves characters across the split so the cursor lands at newCursorPos,
					// mirroring the new prefix into a touch keyboard when present.
					if(newCursorPos > textBeforeCursor.Length){
						int nAddCnt = Mathf.Min(newCursorPos-textBeforeCursor.Length, textAfterCursor.Length);
						textBeforeCursor += textAfterCursor.Substring(0, nAddCnt);
						textAfterCursor = textAfterCursor.Substring(nAddCnt);
						
						if(touchKeyboard != null){
							touchKeyboard.text = textBeforeCursor;
						}
					}else if(newCursorPos < textBeforeCursor.Length){
						textAfterCursor = textBeforeCursor.Substring(newCursorPos) + textAfterCursor;
						textBeforeCursor = textBeforeCursor.Remove(newCursorPos);
						if(touchKeyboard != null){
							touchKeyboard.text = textBeforeCursor;
						}
					}
				}
				
				// Redraws only when the text or cursor position changed.
				if(textBeforeCursor!=textBefore || textAfterCursor!=textAfter){
					SetText(textBeforeCursor + textAfterCursor, textBeforeCursor.Length);
				}
				yield return null;
			}
			// A cancelled hidden-input touch keyboard restores the text from before editing.
			if(touchKeyboard != null && touchKeyboard.wasCanceled){
				SetText(oldText, oldText.Length);
			}
		}
		// Reached on every exit from the loops, releasing ownership and removing the cursor.
		CloseKeyboard();
	}
}
