/*
 * Only holds the TextMeshPro text that shows a coin amount.
 */
using UnityEngine;
using TMPro;

namespace ZenroTia
{
   public class CoinUI : MonoBehaviour
   {
      public TextMeshPro amount;
   }
}
