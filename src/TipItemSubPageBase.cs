/*
 * Adds nothing to TipSubPageBase; the item tip sub-page derives from it.
 */
using UnityEngine;
using EntityLibrary;
using Global_Define;
using GameLogic;
using Peldevio;

public class TipItemSubPageBase : TipSubPageBase
{
}
