/*
 * Switches the prompt menu between its button panel and a single card, and sets up the card's
 * handler with the card type it is given.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using SimpleJSON;

public class PromptMenuHandler : MonoBehaviour
{
    public GameObject buttons, card;

    public void ReturnToMainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void InitCard(string cardType)
    {
        buttons.SetActive(false);
        card.SetActive(true);

        // The card is activated first, then its handler is given the card type.
        card.GetComponent<TempStoryObjectHandler>().Init(cardType);
    }

    public void CloseCard()
    {
        buttons.SetActive(true);
        card.SetActive(false);
    }
}
