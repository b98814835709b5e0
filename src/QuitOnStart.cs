/*
 * Exits the application as soon as this component starts.
 */
using UnityEngine;

// 编译成可执行程序后用于退出主程序
public class QuitOnStart : MonoBehaviour
{
    void Start()
    {
        Application.Quit();
    }
}
