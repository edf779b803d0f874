/*
 * Holds the action that the Escape key runs and remembers one previous action, so a closing panel
 * can restore the action of the screen below it.
 */
using UnityEngine;
using UnityEngine.Events;


public class BackButtonManager : MonoBehaviour
{
    public static BackButtonManager instance;
    UnityAction backbButtonAction;
    UnityAction previousBackbuttonAction;

    public UnityAction BackButtonAction
    {
        get
        {
            return backbButtonAction;
        }
        set
        {
            // Only one level is kept: after setting A, B and C, SetPreviousAction restores B, and
            // calling it again still yields B.
            previousBackbuttonAction = backbButtonAction;
            backbButtonAction = value;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        if (instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }


    public void SetPreviousAction()
    {
        backbButtonAction = previousBackbuttonAction;
    }

    public void PushBackButtonAction(UnityAction action)
    {

    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (backbButtonAction != null)
            {
                backbButtonAction();
            }
        }
    }
}
