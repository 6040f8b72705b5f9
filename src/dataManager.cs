/*
 * Saves new students, AVS and schools from form fields by appending one record to the matching
 * text file in streaming assets, with fields joined by "%%" and each record closed by "!!". Each
 * save checks its required fields, writes, clears the form and shows a green or red message that a
 * coroutine erases 1.6 seconds later. AVS and school saves also refresh gestion's dropdowns, so
 * the new entry is listed at once.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
public class dataManager : MonoBehaviour
{
    [SerializeField] private InputField nom, prenom, dateN, notification;
    [SerializeField] private Dropdown trouble, classe, avs, ecole;

    [SerializeField] private InputField nomA, prenomA, dateFin;

    [SerializeField] private InputField nomEcole;
    [SerializeField] private Dropdown villeE;

    [SerializeField] private Text validation, validation2, validation3;
    /// <summary>
    /// Must match the separators gestion splits on; changing either here breaks reading of every
    /// saved file.
    /// </summary>
    string separator = "%%";
    string endln = "!!";
    // Start is called before the first frame update
    void Start()
    {
        // Fills the dropdowns from the current files when the scene starts.
        FindObjectOfType<gestion>().setDropdown(FindObjectOfType<gestion>().separeAvs());
        FindObjectOfType<gestion>().setDropdownEcole(FindObjectOfType<gestion>().separeEcole());
    }

    public void saveStudent()
    {

        if (nom.text != string.Empty && prenom.text != string.Empty && dateN.text != string.Empty && notification.text != string.Empty)
        {
            // Field order defines the record layout read back by index elsewhere: 0 nom, 1 prenom,
            // 2 classe, 3 dateN, 4 trouble, 5 avs, 6 ecole, 7 notification.
            string[] fields = { nom.text, prenom.text, classe.options[classe.value].text, dateN.text, trouble.options[trouble.value].text, avs.options[avs.value].text, ecole.options[ecole.value].text, notification.text };

            // The new record is appended by reading the whole file and writing it back; text
            // containing "%%" or "!!" would be read back as extra fields or records.
            string content = File.ReadAllText(Application.streamingAssetsPath + "/data.txt") +
              string.Join(separator, fields) +
              endln;
            File.WriteAllText(Application.streamingAssetsPath + "/data.txt", content);

            nom.text = string.Empty;
            prenom.text = string.Empty;
            dateN.text = string.Empty;
            notification.text = string.Empty;

            avs.value = 0;
            classe.value = 0;
            ecole.value = 0;
            trouble.value = 0;

            validation.GetComponent<Text>().color = Color.green;
            validation.text = "Enregistrement Reussie";


        }
        else
        {

            validation.GetComponent<Text>().color = Color.red;
           
            validation.text = "Champ(s) vide(s)";
        }

        StartCoroutine(validationDisp(validation));
    }

    public void saveAvs()
    {

        if (nomA.text != string.Empty && prenomA.text != string.Empty && dateFin.text != string.Empty)
        {

            validation2.GetComponent<Text>().color = Color.green;
            validation2.text = "Enregistrement Reussie";

            string[] fields = { nomA.text, prenomA.text, dateFin.text };

            string content = File.ReadAllText(Application.streamingAssetsPath + "/avs.txt") +
              string.Join(separator, fields) +
              endln;
            File.WriteAllText(Application.streamingAssetsPath + "/avs.txt", content);

            // Rebuilds the AVS dropdown from the file just written.
            FindObjectOfType<gestion>().setDropdown(FindObjectOfType<gestion>().separeAvs());


            nomA.text = string.Empty;
            prenomA.text = string.Empty;
            dateFin.text = string.Empty;


        }
        else
        {

            validation2.GetComponent<Text>().color = Color.red;
            validation2.text = "Champ(s) vide(s)";
        }

        StartCoroutine(validationDisp(validation2));
    }

    public void saveEcole()
    {

        if (nomEcole.text != string.Empty)
        {

            // Stores the school name and the label of the chosen city.
            string[] fields = { nomEcole.text, villeE.options[villeE.value].text };

            string content = File.ReadAllText(Application.streamingAssetsPath + "/ecole.txt") +
              string.Join(separator, fields) +
              endln;
            File.WriteAllText(Application.streamingAssetsPath + "/ecole.txt", content);

            FindObjectOfType<gestion>().setDropdownEcole(FindObjectOfType<gestion>().separeEcole());
            
            nomEcole.text = string.Empty;
            villeE.value = 0;

            validation3.GetComponent<Text>().color = Color.green;
            validation3.text = "Enregistrement Reussie";


        }
        else
        {

            validation3.GetComponent<Text>().color = Color.red;
            validation3.text = "Champ(s) vide(s)";
        }

        StartCoroutine(validationDisp(validation3));
    }

    /// <summary>
    /// Each save starts its own timer, so after two quick saves the first timer may clear the
    /// second message early.
    /// </summary>
    IEnumerator validationDisp(Text t)
    {
        yield return new WaitForSeconds(1.6f);
        t.text = string.Empty;
    }


}
