// Stand-in for the game's wrapper of the Facebook SDK (FBManager), which the game only creates and initializes:
// it only logs.
using UnityEngine;

public class FBManager
{
    public void Initialize()
    {
        Debug.Log("Facebook Initialize");
    }
}
