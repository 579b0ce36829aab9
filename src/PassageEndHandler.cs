using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ends a passage: Continue hides the passage end and hands back to the passage's handler, and
/// Reroll, shown only when rerolls are enabled, replaces the passage: its card and this passage end
/// go, and the passage is rolled again.
/// </summary>
public class PassageEndHandler : MonoBehaviour
{
    public void Init(Handler handler)
    {
        StoryManager storyManager = FindObjectOfType<StoryManager>();

        Transform reroll = transform.Find("Reroll");
        reroll.gameObject.SetActive(storyManager.gameManager.gameSettings.rerollsEnabled);
        reroll.GetComponent<Button>().onClick.AddListener(() =>
        {
            Destroy(handler.gameObject);
            Destroy(gameObject);
            storyManager.RepeatScene();
        });

        transform.Find("Continue").GetComponent<Button>().onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
            handler.ReturnStory();
        });
    }
}
