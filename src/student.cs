using UnityEngine;

/// <summary>
/// Holds fields and enums for a student; the saved records store the values as plain text.
/// </summary>
public class student : MonoBehaviour
{

    private string nom;

    private string prenom;

    private classes classe;

    private string dateN;

    public enum classes
    {
        CE1,
        CE2,
        CM1
    }

    private troubles trouble;

    public enum troubles
    {
        TA,
        TC,
        TFC
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
