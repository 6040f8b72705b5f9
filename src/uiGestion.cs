/*
 * Shows and hides menu panels by toggling their objects active, and after some switches asks
 * gestion to reload data so the shown screen matches the files. Returning home and opening the
 * student list both rebuild the student table; opening school or AVS management loads the current
 * record.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class uiGestion : MonoBehaviour
{
    [SerializeField] private GameObject topBtn, schoolMenu, avsMenu, eleveMenu, creeEcoles,gereeEcole,creeAvs,gereeAvs,creeStudent,gereStudent,panelQuit,ficheEtu,filtre, eventPanel;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void gestionMenu()
    {
        // Fires the swap trigger on the Animator of the object named Menu; what it animates is set
        // in the Animator.
        GameObject.Find("Menu").GetComponent<Animator>().SetTrigger("swap");
    }
    public void goToSchool()
    {
        topBtn.SetActive(false);
        schoolMenu.SetActive(true);
        avsMenu.SetActive(false);
        eleveMenu.SetActive(false);
    }
    public void goToEleves()
    {
        topBtn.SetActive(false);
        schoolMenu.SetActive(false);
        avsMenu.SetActive(false);
        eleveMenu.SetActive(true);
    }

    public void goToHome()
    {
        topBtn.SetActive(true);
        schoolMenu.SetActive(false);
        avsMenu.SetActive(false);
        eleveMenu.SetActive(false);

        // Destroys the tagged table rows before setStudentText redraws them from the file.
        GameObject[] rows = GameObject.FindGameObjectsWithTag("studentTab");

        foreach (GameObject item in rows)
        {

            Destroy(item);
        }

        FindObjectOfType<gestion>().setStudentText();
        Debug.Log("fait");
    }

    public void goToAvs()
    {     
        avsMenu.SetActive(true);
        schoolMenu.SetActive(false);
        topBtn.SetActive(false);
        eleveMenu.SetActive(false);

    }

    public void creationEcole()
    {
        creeEcoles.SetActive(true);
        gereeEcole.SetActive(false);
    }

    public void gererEcoles()
    {
        creeEcoles.SetActive(false);
        gereeEcole.SetActive(true);
        // Looks up gestion on the object named allDataHere, which must exist and be active for
        // GameObject.Find to return it.
        GameObject.Find("allDataHere").GetComponent<gestion>().setEcoleData();
    }

    public void creationAvs()
    {
        creeAvs.SetActive(true);
        gereeAvs.SetActive(false);
    }

    public void gererAvs()
    {
        creeAvs.SetActive(false);
        gereeAvs.SetActive(true);
        GameObject.Find("allDataHere").GetComponent<gestion>().setAvsData();
    }

    /// <summary>
    /// Shows the student list and rebuilds it after a 0.2 second delay through the wait coroutine
    /// rather than in the same frame.
    /// </summary>
    public void gererEleve()
    {
        gereStudent.SetActive(true);
        creeStudent.SetActive(false);
        StartCoroutine(wait());
    }

    public void creeEleve()
    {
        gereStudent.SetActive(false);
        creeStudent.SetActive(true);
    }

    public void openPanel()
    {
        panelQuit.SetActive(true);
    }

    public void closePanel()
    {
        panelQuit.SetActive(false);
    }

    public void closeFicheEtu()
    {
        ficheEtu.SetActive(false);
    }

    public void leaveApp()
    {
        // Application.Quit has no effect in the editor.
        Application.Quit();
    }

    public void openFiltre()
    {

       filtre.SetActive(true);
    }
    /// <summary>
    /// Also called by setStudentText on every rebuild, so applying filters closes the filter panel.
    /// </summary>
    public void closeFiltre()
    {

       filtre.SetActive(false);
    }

    public void openEvent()
    {
        eventPanel.SetActive(true);
    }

    public void closeEvent()
    {
        eventPanel.SetActive(false);
    }

    IEnumerator wait()
    {
        yield return new WaitForSeconds(0.2f);
        FindObjectOfType<gestion>().setStudentText();

    }

}
