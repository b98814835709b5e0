/*
 * Base panel that fades its CanvasGroup in and out with DOTween. It activates the object before a
 * fade-in and deactivates it after a fade-out. IsShowing changes only when a fade completes, while
 * the WithoutAnimation variants set it and the active state at once. Awake makes sure a
 * CanvasGroup exists, and Start applies ShowOnStart; subclasses call base.Start from their own
 * Start.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class VRPanel : MonoBehaviour
{
    [Range(0.0f, 2.0f)]
    public float ShowFadeDuration = 0.3f;

    [Range(0.0f, 2.0f)]
    public float HideFadeDuration = 0.4f;

    [SerializeField]
    private bool ShowOnStart = true;

    public bool IsShowing { get; protected set; }
    public RectTransform rectTransform { get; protected set; }
    public CanvasGroup canvasGroup;

    protected void Awake()
    {
        rectTransform = GetComponent<RectTransform>();

        canvasGroup = GetComponent<CanvasGroup>();
        if (canvasGroup == null)
        {
            // Adding a CanvasGroup when none is present is what lets Show and Hide animate at all.
            canvasGroup = gameObject.AddComponent<CanvasGroup>();
        }
    }

    protected void Start()
    {
        if (ShowOnStart)
        {
            ShowWithoutAnimation();
        }
        else
        {
            HideWithoutAnimation();
        }
    }

    public void Show()
    {
        Show(() => { });
    }

    public void Show(UnityAction onCompletion)
    {
        gameObject.SetActive(true);
        if (canvasGroup != null)
        {
            // Alpha is reset to 0, so every show fades fully from transparent even if the panel
            // was already visible.
            canvasGroup.alpha = 0;
            canvasGroup.DOFade(1, ShowFadeDuration).OnComplete(()=> {
                IsShowing = true;
                onCompletion();
            });
        }
    }

    public void Hide()
    {
        Hide(() => { });
    }

    public void Hide(UnityAction onCompletion)
    {
        if (canvasGroup != null)
        {
            // Alpha starts at 1, so every hide fades fully to transparent.
            canvasGroup.alpha = 1;
            canvasGroup.DOFade(0, HideFadeDuration).OnComplete( ()=> {
                IsShowing = false;
                gameObject.SetActive(false);
                // onCompletion runs after deactivation; Show and Hide without arguments pass an
                // empty action.
                onCompletion();
            });
        }
    }

    public void ShowWithoutAnimation()
    {
        IsShowing = true;
        gameObject.SetActive(true);
    }

    public void HideWithoutAnimation()
    {
        IsShowing = false;
        gameObject.SetActive(false);
    }
}
