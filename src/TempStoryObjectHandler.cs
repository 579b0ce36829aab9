using UnityEngine;

/// <summary>
/// The prompt generator's card: it shows a freshly defined story object of the asked type.
/// </summary>
public class TempStoryObjectHandler : MonoBehaviour
{
    public void Init(string cardType)
    {
        DisplayObjectHandler.Display(transform, FindObjectOfType<JSONParser>().DefineStoryObject(cardType));
    }
}
