/*
 * Declares an empty MonoBehaviour with no fields, state or callbacks of its own.
 */
using UnityEngine;

public class Help_1 : MonoBehaviour
{

}
