/*
 * Base for the components that run one passage on screen. Awake looks up the StoryManager and Init
 * binds a passage. When a subclass calls SetFinished, the next Update calls ReturnStory once and
 * clears the flag, so the hand-back happens in the frame loop rather than inside the caller.
 * AddListeners wires pointer enter and exit on an object to show and hide its tooltip.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class Handler : MonoBehaviour
{
    protected StoryManager storyManager;
    protected JSONParser jsonParser;
    public Passage passage;
    public TooltipHolder tooltip;
    public bool finished = false;

    public abstract void ReturnStory();

    public virtual void Awake()
    {
        // StoryManager must exist in the scene by the time Awake runs, since its jsonParser is
        // read straight away.
        storyManager = FindObjectOfType<StoryManager>();
        jsonParser = storyManager.jsonParser;
    }

    public virtual void Update()
    {
        if (finished)
        {
            ReturnStory();
            finished = false;
        }
    }

    public void SetFinished()
    {
        finished = true;
    }

    public virtual void Init(bool newCard, Passage myPassage)
    {
        passage = myPassage;
        
        if (passage != null)
        {
            storyManager.CallBlock(passage.type);
        }

        if (newCard)
        {
            // Only when newCard is true is the whole StoryHolder written to disk through
            // DataManager.
            DataManager.SaveStory(storyManager.storyHolder);
        }
    }

    public virtual void Init(bool newCard, Passage myPassage, Recordable recordable)
    {
        Init(newCard, myPassage);
    }

    protected void AddListeners(GameObject gameObject)
    {
        EventTrigger trigger = gameObject.GetComponent<EventTrigger>();
        trigger.AddListener( EventTriggerType.PointerEnter, new System.Action<PointerEventData>(SetTooltip) );
        trigger.AddListener( EventTriggerType.PointerExit, new System.Action<PointerEventData>(ClearTooltip) );
    }

    //nicer to have these two extensionmethods outside of here, but requires handler to be generic. hrm
    private void SetTooltip(PointerEventData eventData)
    {
        // The holder is stored in tooltip so ClearTooltip can reach it on pointer exit. An object
        // without a TooltipHolder leaves tooltip null.
        tooltip = eventData.pointerCurrentRaycast.gameObject.GetComponent<TooltipHolder>();
        if (tooltip != null)
        {
            tooltip.UpdateTooltip();
        }
    }

    private void ClearTooltip(PointerEventData eventData)
    {
        if (tooltip != null)
        {
            tooltip.ClearTooltip();
        }
    }
}
