/*
 * Holds settings for a battle grid: prefabs and parents for the vertical and horizontal lines,
 * line counts, spacing increments, multipliers and a move duration. The class only holds values
 * and has no methods.
 */
using DG.Tweening;
using UnityEngine;

namespace Code.Game.Battle.Behaviours
{
    public class BattleGrid : MonoBehaviour
    {
        public GameObject VerticalLinePrefab;
        public GameObject VerticalLineParent;
        public int XOffset;
        
        public GameObject HorizontalLinePrefab;
        public GameObject HorizontalLineParent;
        public bool IsBottom = true;

        public int VerticalLines = 20;
        public int VerticalLinesLeft = 3;
        public int XTopIncrement = 10;
        public int XBottomIncrement = 400;
        
        public int HorizontalLines = 20;
        public int YInitialIncrement = 10;
        public float YInitialMultiplier = 1.25f;
        public float MoveDuration = 1;
    }
}
