/*
 * Deletes the student whose index in the data file is id by rewriting the file from every other
 * non-empty record, then closes the sheet and has gestion redraw the table.
 */
using UnityEngine;
using System.IO;

public class StudentSheet : MonoBehaviour
{

    public int id;

    public void supprEleve()
    {
        string t = string.Empty;
        string[] eleves = FindObjectOfType<gestion>().separeEleve();

        string s = eleves[id];

        foreach (string item in eleves)
        {
            // Compares whole record text, so every identical copy of the selected student is
            // removed too.
            if (item != string.Empty && item != s)
            {
                t += item + "!!";
            }
            else
            {
                Debug.Log(item);
            }
        }
        File.WriteAllText(Application.streamingAssetsPath + "/data.txt", t);
        FindObjectOfType<uiGestion>().closeFicheEtu();

        GameObject[] rows = GameObject.FindGameObjectsWithTag("studentTab");

        foreach (GameObject item in rows)
        {
        
            Destroy(item);
        }
        FindObjectOfType<gestion>().setStudentText();
    } 

}
