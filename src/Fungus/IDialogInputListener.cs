namespace Fungus {

/**
 * General interface implemented by any command which can listen for input events from the Dialog.
 */
public interface IDialogInputListener 
{
    /// <summary>
    /// No default body, so every implementing command must define it.
    /// </summary>
    void OnNextLineEvent();
}

}
