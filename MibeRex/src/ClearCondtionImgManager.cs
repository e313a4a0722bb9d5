/*
 * Declares an empty singleton type with no members of its own.
 */
using UnityEngine;

public class ClearCondtionImgManager : XCSingleton<ClearCondtionImgManager>
{
}
