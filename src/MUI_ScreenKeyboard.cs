/*
 * An on-screen keyboard that edits text in its own MUI_InputText and copies the result to another
 * field. Show takes the target field, copies its text and password flag into inputText, starts
 * editing and hides a given object; OnKeyPressed turns key button names into characters for the
 * current mode and queues them through AddScreenKeyboardInput. ENTER calls CloseKeyboard, which
 * writes inputText.text back to the target, while CancelKeyboard only deactivates and leaves the
 * target unchanged. Any deactivation ends inputText editing and re-shows the hidden object through
 * OnDisable.
 */
using UnityEngine;

public class MUI_ScreenKeyboard : MonoBehaviour
{
	public TextMesh inputLabel;
	public MUI_InputText inputText;
	
	/// <summary>
	/// Layouts are parallel: index i is the same button in every mode; baseKeys also gives the
	/// button object names that InitTextKeys searches for and FindKeyIndex matches.
	/// </summary>
	protected static char[] baseKeys = new char[]{
		'q','w','e','r','t','y','u','i','o','p',
		'a','s','d','f','g','h','j','k','l',
		'z','x','c','v','b','n','m',
		'@', ' ', '.'
	};
	protected static char[] shiftKeys = new char[]{
		'Q','W','E','R','T','Y','U','I','O','P',
		'A','S','D','F','G','H','J','K','L',
		'Z','X','C','V','B','N','M',
		'@', ' ', '.'
	};
	
	protected static char[] sym1Keys = new char[]{
		'1','2','3','4','5','6','7','8','9','0',
		'_','&','%','=','+','-','*','(',')',
		'!','?','\'','\"',':',';',',',
		'@', ' ', '.'
	};
	/// <summary>
	/// Spare positions hold spaces, which OnKeyPressed ignores because only the key whose base char
	/// is a space types one.
	/// </summary>
	protected static char[] sym2Keys = new char[]{
		'#','/','\\','[',']','{','}','<','>','|',
		'$','~','^','`', ' ',' ',' ',' ',' ',
		' ',' ',' ',' ',' ',' ',' ',
		'@', ' ', '.'
	};
	
	protected MUI_InputText fillInput;
	protected GameObject hideScreen;
	
	protected bool shiftMode = false;
	/// <summary>
	/// 0 means letters (cased by shiftMode), 1 selects sym1Keys and 2 selects sym2Keys.
	/// </summary>
	protected int symMode = 0;
	
	protected TextMesh[] textKeys;
	protected TextMesh textSHIFT;
	protected GameObject iconSHIFT;
	protected TextMesh textSYMBOLS;
	
	protected bool initialized = false;
	
	public void Awake()
	{
	}
	
	public void Destroy()
	{
	}
	
	/// <summary>
	/// Runs once, from OnEnable or Start; binds the button labels and switches inputText to
	/// screen-keyboard input.
	/// </summary>
	protected void Initialize()
	{
		if(initialized){
			return;
		}
		initialized = true;
		
		InitTextKeys();
		FillTextKeys();
		
		if(inputText != null){
			inputText.SetIsInputOfScreenKeyboard();
		}else{
			Debug.LogError("inputText missing");
		}
	}
	
	public void Start()
	{
		Initialize();
	}
	
	public void Show(MUI_InputText _fillInput, string label, GameObject _hideScreen)
	{
		gameObject.SetActive(true);
		fillInput = _fillInput;
		hideScreen = _hideScreen;
		// Copied before the text so the text setter already draws it masked.
		inputText.passwordInput = _fillInput.passwordInput;
		inputText.text = _fillInput.text;
		inputLabel.text = label;
		// Starts editing with the cursor at the end of the copied text.
		inputText.SetKeyboardInputActive(true);
		
		//disable wszystkiego za kbd
		if(hideScreen != null){
			hideScreen.SetActive(false);
		}
	}
	
	//anuluje zmiany i zamyka
	public void CancelKeyboard()
	{
		if(gameObject.activeSelf){
			gameObject.SetActive(false);
		}
	}
	
	//przeklada dane do inputs - zapisuje tekst
	public void CloseKeyboard()
	{
		if(hideScreen != null){
			hideScreen.SetActive(true);
		}
		// Copies back through the text setter, so the target's cursor goes to the end;
		// deactivating then triggers OnDisable.
		fillInput.text = inputText.text;
		if(gameObject.activeSelf){
			gameObject.SetActive(false);
		}
	}
	
	public void OnEnable()
	{
		Initialize();
		// Each opening starts in lowercase letter mode; relabelling is skipped when no key labels
		// were bound.
		shiftMode = false;
		symMode = 0;
		if(textKeys!=null && textKeys.Length>0){
			FillTextKeys();
		}
	}
	
	public void OnDisable()
	{
		inputText.SetKeyboardInputActive(false);
		if(hideScreen != null){
			hideScreen.SetActive(true);
		}
	}
	
	public void OnKeyPressed(string skey)
	{
		// SHIFT toggles case in letter mode and flips between the two symbol pages otherwise;
		// SYMBOLS switches between letters and the first symbol page.
		if(skey == "SHIFT"){
			if(symMode == 0){
				shiftMode=!shiftMode;
			}else if(symMode == 1){
				symMode = 2;
			}else{
				symMode = 1;
			}
			FillTextKeys();
		}else if(skey == "SYMBOLS"){
			if(symMode == 0){
				symMode = 1;
			}else{
				symMode = 0;
			}
			FillTextKeys();
		}else if(skey == "BACKSPACE"){
			inputText.AddScreenKeyboardInput('\b');
		}else if(skey == "ENTER"){
			CloseKeyboard();
		}else{
			// Other keys are matched by the first char of their name against baseKeys; e.g. "q"
			// gives index 0, which types 'Q' with shift or '1' on the first symbol page.
			int keyIdx = FindKeyIndex(skey);
			if(keyIdx < 0){
				Debug.LogError("Unknown key");
				return;
			}
			
			char c = GetCurrentKey(keyIdx);
			//nie wprowadza spacji o ile to klawisz nie spacji
			if(c==' ' && baseKeys[keyIdx]!=' '){
				return;
			}
			inputText.AddScreenKeyboardInput(c);
		}
	}
	
	/// <summary>
	/// Depth-first search of all descendants; the first match in child order wins.
	/// </summary>
	protected GameObject FindObject(Transform parent, string name)
	{
		foreach( Transform c in parent )
		{
			if(c.name == name){
				return c.gameObject;
			}
			GameObject go = FindObject(c, name);
			if(go != null){
				return go;
			}
		}
		return null;
	}
	
	protected int FindKeyIndex(string skey)
	{
		if(skey.Length < 1){
			return -1;
		}
		char charKey = skey[0];
		for(int i=0; i<baseKeys.Length; ++i){
			if(baseKeys[i] == charKey){
				return i;
			}
		}
		return -1;
	}
	
	protected void InitTextKeys()
	{
		textKeys = new TextMesh[baseKeys.Length];
		
		GameObject button;
		TextMesh[] texts;
		for(int i=0; i<baseKeys.Length; ++i){
			button = FindObject(transform, baseKeys[i].ToString());
			if(!button){
				Debug.LogError("Can't find key button for key " + baseKeys[i]);
				continue;
			}
			// Uses the first TextMesh under the button, including inactive ones, as its label.
			texts = button.GetComponentsInChildren<TextMesh>(true);
			if(texts.Length>0){
				textKeys[i] = texts[0];
			}
		}
		button = FindObject(transform, "SHIFT");
		if(button){
			// Among SHIFT's direct children the one with a TextMesh is the label and any other
			// becomes the icon, the last one seen if several.
			foreach( Transform c in button.transform ){
				if(c.gameObject.GetComponent<TextMesh>()){
					textSHIFT = c.gameObject.GetComponent<TextMesh>();
				}else{
					iconSHIFT = c.gameObject;
				}
			}
		}else{
			Debug.LogError("Can't find key button for key SHIFT");
		}
		button = FindObject(transform, "SYMBOLS");
		if(button){
			texts = button.GetComponentsInChildren<TextMesh>(true);
			if(texts.Length>0){
				textSYMBOLS = texts[0];
			}
		}else{
			Debug.LogError("Can't find key button for key SYMBOLS");
		}
	}
	
	protected char GetCurrentKey(int i)
	{
		if(symMode == 2){
			return sym2Keys[i];
		}else if(symMode == 1){
			return sym1Keys[i];
		}
		if(shiftMode){
			return shiftKeys[i];
		}
		return baseKeys[i];
	}
	
	/// <summary>
	/// Relabels every bound key for the mode; SYMBOLS shows the mode it leads to, SHIFT shows its
	/// icon in letter mode or the other symbol page's label otherwise.
	/// </summary>
	protected void FillTextKeys()
	{
		for(int i=0; i<baseKeys.Length; ++i){
			if(!textKeys[i]){
				continue;
			}
			textKeys[i].text = GetCurrentKey(i).ToString();
		}
		
		if(textSYMBOLS != null){
			if(symMode != 0){
				textSYMBOLS.text = "aB";
			}else{
				textSYMBOLS.text = "#12";
			}
		}
		if(iconSHIFT != null){
			if(symMode != 0){
				iconSHIFT.SetActive(false);
			}else{
				iconSHIFT.SetActive(true);
			}
		}
		if(textSHIFT != null){
			if(symMode == 1){
				textSHIFT.gameObject.SetActive(true);
				textSHIFT.text = "#/";
			}else if(symMode == 2){
				textSHIFT.gameObject.SetActive(true);
				textSHIFT.text = "12";
			}else{
				textSHIFT.gameObject.SetActive(false);
			}
		}
	}
}
