/*
 * Switches screens by enabling and disabling whole Canvas components rather than deactivating
 * their objects.
 */
using UnityEngine;

public class retour : MonoBehaviour
{

    [SerializeField] private Canvas studentF, main,avsF,ecoleF;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Returns to the main canvas and hides all three form canvases.
    /// </summary>
    public void backToMain()
    {

        studentF.GetComponent<Canvas>().enabled = false;
        main.GetComponent<Canvas>().enabled = true;
        avsF.GetComponent<Canvas>().enabled = false;
        ecoleF.GetComponent<Canvas>().enabled = false;
    }
    /// <summary>
    /// Each goTo method only hides main and shows its own canvas, leaving the other form canvases
    /// as they were.
    /// </summary>
    public void goToStudentf()
    {
        studentF.GetComponent<Canvas>().enabled = true;
        main.GetComponent<Canvas>().enabled = false;
        
    }
    public void goToAvsF()
    {
        main.GetComponent<Canvas>().enabled = false;
        avsF.GetComponent<Canvas>().enabled = true;

    }
    public void goToEcoleF()
    {
        main.GetComponent<Canvas>().enabled = false;
        ecoleF.GetComponent<Canvas>().enabled = true;

    }


}
