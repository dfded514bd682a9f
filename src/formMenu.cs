/*
 * Options opens the options form through Dialogs.
 */
using UnityEngine;

public class formMenu : MonoBehaviour
{
    void Start()
    {
        
    }

    public void Options()
    {
        Dialogs.ShowDialog(Main.main.formOptions, 0);
    }

    void Update()
    {
        
    }
}
