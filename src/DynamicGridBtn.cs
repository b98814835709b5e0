using UnityEngine;
using System.Collections;

/* 含有仿函数指针的按钮的产生 */
public class DynamicGridBtn : MonoBehaviour
{
    /** @brief 物体预制 */
    public GameObject mBtnPrefab;
    /** @brief 产生的物体个数 */
    public int mNum;
    /** @brief 生产的物体引用列表 */
    private ArrayList mChildArray;

    // Use this for initialization
    void Start ()
    {
        for (int i = 0; i < mNum; ++i) {
            GameObject button = Instantiate(mBtnPrefab);
            button.transform.SetParent(this.transform);
        }
	}
}
