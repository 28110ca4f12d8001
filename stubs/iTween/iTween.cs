// Stand-in for iTween: the game only names an ease type in a Hashtable it builds, so only EaseType is here.
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { spring }
}
