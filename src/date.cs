using UnityEngine;
using UnityEngine.UI;


public class date : MonoBehaviour
{
    private InputField str;
    private TextEditor editor;
    private int length;

    private void Start()
    {
        str = GetComponent<InputField>();
        
    }

    private void Update()
    {
        // Appends "/" when the field grows to two characters, typed after a day value; not when
        // the user erases back to two.
        if (str.text.Length == 2 && length < 2)
        {
            add();
        }
        length = str.text.Length;
    }

    private void add()
    {
        str.text = str.text + "/";
        TextEditor editor = (TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), GUIUtility.keyboardControl);
        Debug.Log(editor.cursorIndex);
    }
}
