/*
 * Shows or hides a tooltip and cue panel on every frame. Awake passes its tooltip and cue Text
 * fields to the GameManager so other code can write into them, and starts the panel offscreen.
 * Update moves the panel on screen or offscreen based on the key and the default setting, and
 * toggles each header and panel by which texts are non-empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class TooltipBehaviour : MonoBehaviour {
    public Vector3 visible;
    public Vector3 offscreen;

    public Text tooltipText;
    public Text tooltipTextFull;
    public Text cueText;

	public GameObject tooltipHeader;
    public GameObject tooltipPanel;
    public GameObject tooltipPanelFull;
    public GameObject cuePanel;
	public GameObject cueHeader;

    public RectTransform rectTransform;

    private GameSettings gameSettings;

	private void Awake() {
        GameManager gameManager = FindObjectOfType<GameManager>();

        gameSettings = gameManager.gameSettings;

        gameManager.tooltip = tooltipText;
        gameManager.cues = cueText;

        rectTransform.anchoredPosition = offscreen;
    }

    void Update() {
        transform.SetAsLastSibling();

        bool keyDown = Input.GetKey(gameSettings.tooltipKeycode);
        // True when exactly one of "shown by default" and "key held" applies, so holding the key
        // inverts the default.
        bool tooltipOn = (gameSettings.tooltipDefaultOn && !keyDown) || (!gameSettings.tooltipDefaultOn && keyDown);
        bool hasTooltip = tooltipText.text != string.Empty;
        bool hasCues = cueText.text != string.Empty;

        // Hiding also clears both texts, so content must be written again before it can show.
        if (!tooltipOn || (!hasTooltip && !hasCues)) {
            tooltipText.text = string.Empty;
            cueText.text = string.Empty;

            rectTransform.anchoredPosition = offscreen;
        } else {
            tooltipTextFull.text = tooltipText.text;
            rectTransform.anchoredPosition = visible;
        }

        tooltipHeader.SetActive(hasTooltip);
        tooltipPanel.SetActive(hasTooltip && hasCues);
        tooltipPanelFull.SetActive(hasTooltip && !hasCues);

        cueHeader.SetActive(hasCues);
        cuePanel.SetActive(hasCues);
    }
}
