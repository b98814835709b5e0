/*
 * Declares an empty MonoBehaviour with no fields or behaviour.
 */
using UnityEngine;
using MyJsonClasses;

public class TabPageController : MonoBehaviour
{
}
