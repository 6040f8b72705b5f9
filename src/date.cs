using UnityEngine;
using UnityEngine.UI;


public class date : MonoBehaviour
{
    private InputField input;
    private TextEditor editor;
    private int length;

    private void Start()
    {
        input = GetComponent<InputField>();
        
    }

    private void Update()
    {
        // Appends "/" when the field grows to two characters, typed after a day value; not when
        // the user erases back to two.
        if (input.text.Length == 2 && length < 2)
        {
            add();
        }
        length = input.text.Length;
    }

    private void add()
    {
        input.text = input.text + "/";
        TextEditor editor = (TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), GUIUtility.keyboardControl);
        Debug.Log(editor.cursorIndex);
    }
}
