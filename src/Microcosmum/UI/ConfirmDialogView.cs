/*
 * Yes/no dialog. Show stores a callback and activates the object. Either button hides it again,
 * and only the accept button runs the stored callback.
 */
using UnityEngine;

namespace Microcosmum.UI
{
  public class ConfirmDialogView : MonoBehaviour
  {
    public delegate void VoidDelegate();

    [SerializeField]
    protected UIButton AcceptBtn;

    [SerializeField]
    protected UIButton DeclineBtn;

    protected VoidDelegate OnAccept;

    private void Awake()
    {
      EventDelegate.Add(AcceptBtn.onClick, OnAcceptPress);
      EventDelegate.Add(DeclineBtn.onClick, OnDeclinePress);
    }

    private void OnAcceptPress()
    {
      Close();
      // Hiding first means the callback runs with the dialog already inactive, so a callback that
      // calls Show again leaves it open.
      OnAccept();
    }

    private void OnDeclinePress()
    {
      Close();
    }

    private void Close()
    {
      gameObject.SetActive(false);
    }

    public void Show(VoidDelegate onAccept)
    {
      OnAccept = onAccept;
      gameObject.SetActive(true);
    }
  }
}
