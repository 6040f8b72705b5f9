/*
 * Reads the three text stores (students, AVS, schools), whose records end in "!!" and hold fields
 * split by "%%", and drives the screens that show them. Splitting a file on "!!" leaves an empty
 * last piece, so array length minus one is the record count and an empty file gives zero. The AVS
 * and school panels step through records with a stored index, show or delete the current one and
 * re-read the file every time; the student table is rebuilt from the file, filtered by regex per
 * column. Totals are refreshed from disk on each FixedUpdate.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text.RegularExpressions;

public class gestion : MonoBehaviour
{



    Vector3 scrollPos;
    
    [SerializeField] private Text totalEcole, totalAvs, totalStudent, studentData, ecoleModifTXT, ecoleIndice, avsIndice;
    [SerializeField] private Dropdown allAvs, allEcole, ecoleModifDD;
    [SerializeField] private InputField ecoleModifIF, avsNomIF,avsPrenomIF,avsDateFIF,nameFiltre,prenomFiltre,dateNFiltre,classeFiltre,troubleFiltre,avsFiltre,ecoleFiltre,notificationFiltre;
    [SerializeField] private GameObject go,head;

    /// <summary>
    /// Index, within the split school array, of the school shown in the management panel; stepped
    /// by nextEcole, lastEcole and supprEcole.
    /// </summary>
    public int ecoleModifInt;

    public int avsModifInt;

    private bool dataStudentExist;
    /// <summary>
    /// Length of the last school array read by setEcoleData, one more than the school count because
    /// of the empty piece after the final "!!".
    /// </summary>
    public int maxEcole;
    public int maxAvs;

    [SerializeField] private GameObject info, scrollForStudents;

    private string saveSeparator = "%%";

    private string endln = "!!";

    /// <summary>
    /// Re-reads all three files each physics step so the totals follow any change on disk.
    /// </summary>
    private void FixedUpdate()
    {
        setTopBtn();
    }

    private void Start()
    {
        setStudentText();
    }

    /// <summary>
    /// Returns raw records with an empty last piece; callers split each one on "%%" themselves.
    /// </summary>
    public string[] separeAvs()
    {

        string s = File.ReadAllText(Application.streamingAssetsPath + "/avs.txt");

        string[] avsData = s.Split(new string[] { endln }, StringSplitOptions.None);

        return avsData;
    }

    public string[] separeEcole()
    {

        string s = File.ReadAllText(Application.streamingAssetsPath + "/ecole.txt");

        string[] ecoleData = s.Split(new string[] { endln }, StringSplitOptions.None);

        return ecoleData;
    }

    public string[] separeEleve()
    {

        string s = File.ReadAllText(Application.streamingAssetsPath + "/data.txt");

        string[] eleveData = s.Split(new string[] { endln }, StringSplitOptions.None);

        return eleveData;
    }

    /// <summary>
    /// Rebuilds the AVS dropdown with a fixed first option for no AVS at index 0, followed by the
    /// first field of each non-empty record.
    /// </summary>
    public void setDropdown(string[] avs)
    {

        allAvs.ClearOptions();
        allAvs.options.Add(new Dropdown.OptionData() { text = "Pas d`avs" });

        foreach (var item in avs)
        {
            string[] fields = item.Split(new string[] { saveSeparator }, StringSplitOptions.None);

            // Skips the trailing empty piece; splitting an empty string yields one empty field, so
            // index 0 is always present.
            if (fields[0] != string.Empty)
            {
                allAvs.options.Add(new Dropdown.OptionData() { text = fields[0] });
            }

        }

    }


    /// <summary>
    /// Same as setDropdown for schools, listing each school name after the no-assignment option.
    /// </summary>
    public void setDropdownEcole(string[] ecole)
    {

        allEcole.ClearOptions();
        allEcole.options.Add(new Dropdown.OptionData() { text = "Pas d`affectation" });

        foreach (var item in ecole)
        {
            string[] fields = item.Split(new string[] { saveSeparator }, StringSplitOptions.None);

            if (fields[0] != string.Empty)
            {
                allEcole.options.Add(new Dropdown.OptionData() { text = fields[0] });
            }

        }

    }


    public void nextEcole()
    {
        // maxEcole counts the trailing empty piece, so the wrap uses maxEcole - 1; with three
        // schools, maxEcole is 4 and index 2 wraps to 0. With no school it stays on 0.
        ecoleModifInt = (ecoleModifInt + 1) % Math.Max(maxEcole - 1, 1);

        setEcoleData();
    }

    /// <summary>
    /// Steps back without wrapping: at index 0 it stays at 0, otherwise it moves down one, so index
    /// 2 becomes 1.
    /// </summary>
    public void lastEcole()
    {
        if (ecoleModifInt != 0)
        {
            ecoleModifInt = (ecoleModifInt - 1) % (maxEcole - 1);
        }

        setEcoleData();

    }

    /// <summary>
    /// Reads the school file afresh, shows the record at ecoleModifInt in the name field and city
    /// label, and updates the index label and total. With two schools the file splits into three
    /// pieces, maxEcole is 3 and the label reads "1/2" for index 0.
    /// </summary>
    public void setEcoleData()
    {
        string[] ecole = separeEcole();

        string s = ecole[ecoleModifInt];


        string[] ecoleInfo = s.Split(new string[] { saveSeparator }, StringSplitOptions.None);

        // Set after indexing, so the next call to nextEcole or lastEcole wraps with the length
        // from this read.
        maxEcole = ecole.Length;

        // A length of 1 means only the empty piece is there, so no school exists and placeholder
        // text is shown instead.
        if (maxEcole > 1)
        {

            ecoleIndice.text = (ecoleModifInt + 1) + "/" + (maxEcole - 1);
            ecoleModifIF.text = ecoleInfo[0];
            ecoleModifTXT.text = ecoleInfo[1];

            totalEcole.text = "Total école : \n" + (maxEcole - 1);

        }
        else
        {
            ecoleIndice.text = "0/0";
            ecoleModifIF.text = "Pas";
            ecoleModifTXT.text = "D'école";

            totalEcole.text = "Total école : \n0";
        }
    }

    public void nextAvs()
    {

        // Wraps forward like nextEcole; with maxAvs 4 the index cycles 0, 1, 2, 0.
        avsModifInt = (avsModifInt + 1) % Math.Max(maxAvs - 1, 1);

        setAvsData();
    }

    public void lastAvs()
    {

        if (avsModifInt != 0)
        {
            avsModifInt = (avsModifInt - 1) % (maxAvs - 1);
        }
        setAvsData();

    }

    /// <summary>
    /// Same flow as setEcoleData for AVS records of name, first name and end date, except maxAvs is
    /// set before the record is read and the index label is written even when no AVS exists,
    /// reading "1/0" then.
    /// </summary>
    public void setAvsData()
    {
        string[] avs = separeAvs();
        maxAvs = avs.Length;

        string s = avs[avsModifInt];


        string[] avsInfo = s.Split(new string[] { saveSeparator }, StringSplitOptions.None);


        avsIndice.text = (avsModifInt + 1) + "/" + (maxAvs - 1);

        Debug.Log(maxAvs - 1);
        if (maxAvs > 1)
        {


            avsNomIF.text = avsInfo[0];
            avsPrenomIF.text = avsInfo[1];
            avsDateFIF.text = avsInfo[2];


            totalAvs.text = "Total AVS: \n" + (maxAvs - 1);
        }
        else
        {
            avsNomIF.text = "Vide";
            avsPrenomIF.text = "Vide";
            avsDateFIF.text = "Vide";
            totalAvs.text = "Total AVS: \n0";
        }
    }

    /// <summary>
    /// Deletes the AVS shown at avsModifInt by rewriting avs.txt from the other records, then steps
    /// the index back one unless already at 0 and redraws, so after deleting the last of three the
    /// panel shows the new last one.
    /// </summary>
    public void supprAvs()
    {

        string t = string.Empty;
        string[] avs = separeAvs();

        string s = avs[avsModifInt];

        foreach (string item in avs)
        {
            // Compares whole record text, so every identical copy of the shown record is removed
            // too; empty pieces are dropped and each kept record gets its "!!" back.
            if (item != string.Empty && item != s)
            {
                t += item + endln;
            }
            else
            {
                Debug.Log(item);
            }
        }
        File.WriteAllText(Application.streamingAssetsPath + "/avs.txt", t);



        if (avsModifInt != 0)
        {
            avsModifInt--;
        }

        setAvsData();


    }

    /// <summary>
    /// School counterpart of supprAvs, with the same matching and the same index step.
    /// </summary>
    public void supprEcole()
    {

        string t = string.Empty;
        string[] ecole = separeEcole();

        string s = ecole[ecoleModifInt];

        foreach (string item in ecole)
        {
            if (item != string.Empty && item != s)
            {
                t += item + endln;
            }
            else
            {
                Debug.Log(item);
            }
        }
        File.WriteAllText(Application.streamingAssetsPath + "/ecole.txt", t);



        if (ecoleModifInt != 0)
        {
            ecoleModifInt--;
        }

        setEcoleData();


    }

    /// <summary>
    /// Totals use length minus one for the trailing empty piece; with five students the split
    /// yields six pieces and the label shows 5.
    /// </summary>
    private void setTopBtn()
    {
        string[] eleves = separeEleve();
        totalStudent.text = "Total élèves: \n" + (eleves.Length - 1);

        string[] ecole = separeEcole();
        totalEcole.text = "Total école : \n" + (ecole.Length - 1);

        string[] avs = separeAvs();
        totalAvs.text = "Total AVS : \n" + (avs.Length - 1);

    }

    /// <summary>
    /// Closes the filter panel and clears the old rows, then instantiates one copy of the "ligne"
    /// template under ContentE for each student record whose eight fields each match their filter,
    /// and sizes the content area to the rows shown.
    /// </summary>
    public void setStudentText()
    {
        FindObjectOfType<uiGestion>().closeFiltre();

        GameObject[] rows = GameObject.FindGameObjectsWithTag("studentTab");

        // Base height of the content area before rows are added.
        int studentY = 95;

        if (rows.Length > 0)
        {
            foreach (GameObject row in rows)
            {
                Destroy(row);
            }
        }

        int x;
        // Starts at -1 so the first shown row gets 0; after the loop it holds the shown count
        // minus one.
        int b = -1;
        string[] eleve = separeEleve();

        // taille du tableau en y
        GameObject content = GameObject.Find("ContentE");


        // Filter fields are used as regex patterns tested with IsMatch, so a filter matches
        // anywhere in the field; an empty filter always passes.
        foreach (var item in eleve)
        {
            string[] data = item.Split(new string[] { saveSeparator }, StringSplitOptions.None);
            //Data 0 null check if at the end always
            if (data[0] != string.Empty)
            {
                //Data 0
                if (Regex.IsMatch(data[0], nameFiltre.text) || nameFiltre.text == string.Empty)
                {
                    //Data 1
                    if (Regex.IsMatch(data[1], prenomFiltre.text) || prenomFiltre.text == string.Empty)
                    {
                        // Data 2
                        if (Regex.IsMatch(data[2], classeFiltre.text) || classeFiltre.text == string.Empty)
                        {
                            //Data 3
                            if (Regex.IsMatch(data[3], dateNFiltre.text) || dateNFiltre.text == string.Empty)
                            {
                                //Data 4
                                if (Regex.IsMatch(data[4], troubleFiltre.text) || troubleFiltre.text == string.Empty)
                                {
                                    // Data 5
                                    if (Regex.IsMatch(data[5], avsFiltre.text) || avsFiltre.text == string.Empty)
                                    {
                                        //Data 6
                                        if (Regex.IsMatch(data[6], ecoleFiltre.text) || ecoleFiltre.text == string.Empty)
                                        {
                                            //Data 7
                                            if (Regex.IsMatch(data[7], notificationFiltre.text) || notificationFiltre.text == string.Empty)
                                            {
                                                // b counts shown rows for the layout; the button id is
                                                // the record's index in the file.
                                                b++;
                                                // Column index for the switch below; fields past the
                                                // eighth are ignored.
                                                x = 0;
                                                GameObject row = Instantiate(content.transform.Find("ligne").gameObject);
                                                
                                                row.transform.parent = content.transform;
                                               

                                                // Rows stack down from positionLigne, 65 units
                                                // apart: the first shown row sits 435 above it, the
                                                // third (b = 2) 305 above it.
                                                row.transform.position = new Vector3(GameObject.Find("positionLigne").transform.position.x, GameObject.Find("positionLigne").transform.position.y+435-65*b);

                                                Debug.Log(b );

                                                // IndexOf gives the first position of equal text, so
                                                // identical records all open the first of them.
                                                row.transform.Find("Button").GetComponent<ficheEtudiant>().id = Array.IndexOf(eleve, item);
                                                
                                                // The tag lets later rebuilds and deletions find and
                                                // destroy these rows.
                                                row.tag = "studentTab";

                                                foreach (var field in data)
                                                {
                                                    switch (x)
                                                    {

                                                        case 0:
                                                            row.transform.Find("nom").GetComponent<Text>().text = field;
                                                            break;
                                                        case 1:
                                                            row.transform.Find("prenom").GetComponent<Text>().text = field;
                                                            break;
                                                        case 2:
                                                            row.transform.Find("classe").GetComponent<Text>().text = field;
                                                            break;
                                                        case 3:
                                                            row.transform.Find("dateN").GetComponent<Text>().text = field;
                                                            break;
                                                        case 4:
                                                            row.transform.Find("trouble").GetComponent<Text>().text = field;
                                                            break;
                                                        case 5:
                                                            row.transform.Find("avs").GetComponent<Text>().text = field;
                                                            break;
                                                        case 6:
                                                            row.transform.Find("ecole").GetComponent<Text>().text = field;
                                                            break;
                                                        case 7:
                                                            row.transform.Find("notification").GetComponent<Text>().text = field;
                                                            break;
                                                        default:
                                                            break;
                                                    }

                                                    x++;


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

        // With three shown rows b is 2 and the height is 95 + 150 = 245; with none b is -1 and the
        // height is 20.
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(1520, studentY + (b * 75));

    }

}
