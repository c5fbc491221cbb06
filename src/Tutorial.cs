using UnityEngine;

/// <summary>
/// The tutorial panel.
/// </summary>
public class Tutorial : MonoBehaviour
{
    public void show()
    {
        gameObject.SetActive(true);
    }
}
