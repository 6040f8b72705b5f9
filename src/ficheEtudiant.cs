/*
 * Opens the student sheet when its row button is clicked and fills it from the record at index id
 * of the data file, split on "%%" into the eight labelled fields.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ficheEtudiant : MonoBehaviour
{
    public int id;
    [SerializeField] private GameObject ficheEtu;
    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => affiche(id));

        // FindObjectsOfTypeAll also returns inactive objects, so the hidden sheet panel is found;
        // the first one returned is used.
        StudentSheet[] sheets = Resources.FindObjectsOfTypeAll<StudentSheet>();
        ficheEtu = sheets[0].gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void affiche(int id)
    {

        ficheEtu.SetActive(true);
        ficheEtu.GetComponent<StudentSheet>().id = id;
        string[] eleves = FindObjectOfType<gestion>().separeEleve();
        // The record must hold at least eight fields, in the order saveStudent writes them.
        string[] s = eleves[id].Split(new string[] { "%%" }, StringSplitOptions.None);
        ficheEtu.transform.Find("nom").GetComponent<Text>().text = s[0];
        ficheEtu.transform.Find("prenom").GetComponent<Text>().text = s[1];
        ficheEtu.transform.Find("classe").GetComponent<Text>().text = s[2];
        ficheEtu.transform.Find("dateN").GetComponent<Text>().text = s[3];
        ficheEtu.transform.Find("trouble").GetComponent<Text>().text = s[4];
        ficheEtu.transform.Find("avs").GetComponent<Text>().text = s[5];
        ficheEtu.transform.Find("ecole").GetComponent<Text>().text = s[6];
        ficheEtu.transform.Find("notification").GetComponent<Text>().text = s[7];

    }
}
