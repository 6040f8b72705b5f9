using UnityEngine;
/// <summary>
/// Attached component whose Start calls a method with an empty body.
/// </summary>
public class contrat : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        setFinDeContrat();
    }

    private void setFinDeContrat()
    {
     
    }
}
