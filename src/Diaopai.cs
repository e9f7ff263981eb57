using UnityEngine;
using UnityEngine.UI;

public class Diaopai : MonoBehaviour
{
    public YonrenScManager ym;
    public Dropdown dd;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void BtnDown()
    {
        // Passes the chosen dropdown index, then closes the panel.
        ym.OnGuyon1(dd.value);
        this.gameObject.SetActive(false);
    }
}
