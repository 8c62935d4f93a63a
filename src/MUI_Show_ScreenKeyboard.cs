/*
 * Button handler that ends any editing inside inputField and opens the shared MUI_ScreenKeyboard
 * for it, passing the label text and an object to hide.
 */
using UnityEngine;

public class MUI_Show_ScreenKeyboard:MonoBehaviour
{
	public MUI_ScreenKeyboard keyboard;
	public MUI_InputText inputField;
	public TextMesh inputLabel;
	public GameObject hideScreen;
	
	public void Click()
	{
		if(keyboard != null){
			inputField.SetKeyboardInputActive(false);
			keyboard.Show(inputField, inputLabel!=null?inputLabel.text:string.Empty, hideScreen);
		}
	}
}
