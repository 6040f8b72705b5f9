using UnityEngine;
using UnityEngine.UI;


public class date : MonoBehaviour
{
    private InputField str;
    private TextEditor editor;

    private void Start()
    {
        str = GetComponent<InputField>();
        
    }

    private void Update()
    {
        // Appends "/" once the field holds exactly two characters, typed after a day value.
        if (str.text.Length == 2)
        {
            add();
        }
    }

    private void add()
    {
        str.text = str.text + "/";
        TextEditor editor = (TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), GUIUtility.keyboardControl);
        Debug.Log(editor.cursorIndex);
    }
}
