/*
 * A scene component derived from MonoBase whose Start calls Init, alongside private setup methods
 * for the player and screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class PlayerMain : MonoBase {

    public PlayerMain()
    {
    }
	// Use this for initialization
	void Start ()
    {
        Init();
    }
    private void Init()
    {       
    }
    
    private void CreatePlayer()
    {       

    }

    private void InitPlayer()
    {

    }
    private void InitScreen()
    {

    }
}
