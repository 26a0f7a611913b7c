/*
 * A level-editor cell that stores its grid indexes plus a main and a sub type, and redraws its two
 * images whenever either type changes. SetMainType passes the current sub type back through
 * SetSubType, which forces it to zero for an empty cell, and both paths end in SetGraphics, which
 * picks sprites from ReferanceHandler.instance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BrickBreaker
{
    public class LevelBuilderBrickCell : MonoBehaviour
    {
        public GameObject SelectedIndicator;
        public Image main;
        public Image front;

        public int IndexX = 0;
        public int IndexY = 0;
        public int MainType = 0;
        public int SubType = 0;

        public void SetIndexes(int x, int y)
        {
            IndexX = x;
            IndexY = y;
        }

        public void SetMainType(int type)
        {
            MainType = type;
            // Reapplying the sub type clears it when the cell becomes empty, and redraws the
            // graphics.
            SetSubType(SubType);
        }

        public void SetSubType(int type)
        {
            if (MainType == 0)
            {
                SubType = 0;
            }
            else
            {
                SubType = type;
            }

            SetGraphics();
        }

        private void SetGraphics()
        {
            // Sub types other than 1 or 2 show the front image with whatever sprite it last had.
            front.gameObject.SetActive(SubType != 0);

            if (SubType == 1)
            {
                front.sprite = ReferanceHandler.instance.BallQuestion;
            }

            if (SubType == 2)
            {
                front.sprite = ReferanceHandler.instance.BallCream;
            }

            // Reset every call so a cell leaving type 0 loses its gray tint; main types outside 0
            // to 9 keep their previous sprite.
            main.color = Color.white;
            if (MainType == 0)
            {
                main.color = Color.gray;
                main.sprite = ReferanceHandler.instance.EditorEmpty;
            }

            if (MainType <= 6 && MainType > 0)
            {
                // Indexed by the type itself, as the game's balls are, so type 3 uses Balls[3].
                main.sprite = ReferanceHandler.instance.Balls[MainType];
            }

            if (MainType == 7)
            {
                main.sprite = ReferanceHandler.instance.BallBlock;
            }

            if (MainType == 8)
            {
                main.sprite = ReferanceHandler.instance.BallIce;
            }

            if (MainType == 9)
            {
                main.sprite = ReferanceHandler.instance.BallSpike;
            }
        }
    }
}
