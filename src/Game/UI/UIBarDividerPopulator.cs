/*
 * Declares a UIPopulator subtype that adds no members of its own.
 */
using UnityEngine;

namespace Game.UI
{
  public class UIBarDividerPopulator : UIPopulator
  {

  }
}
