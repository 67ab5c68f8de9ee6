/*
 * Only exposes the game-over screen's go-back Click3DUI button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZenroTia
{
    public class GameOverUI : MonoBehaviour
    {
        public Click3DUI gobackButton;
    }
}
