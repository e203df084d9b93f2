/*
 * Shows word-wrapped text in a tk2d text mesh over a background transform, with an optional image
 * that starts hidden. Awake fills the split characters that the text setter passes to the wrapping
 * helper. Setting text wraps the value to lineWidth and commits the mesh. Then, when centerLabel
 * is on, it centers the label against the background with messageLabelOffset, choosing the
 * scale-workaround helper when isUsingScaleWorkaround is set. Reading text returns the wrapped
 * label text, not the value that was assigned.
 */
using TordeRel;
using UnityEngine;

// ReSharper disable once InconsistentNaming
namespace TordeRel
{
    [AddComponentMenu("TordeRel/GUI/Widgets/MessageBox")]
    public class MessageBox : MonoBehaviour
    {
        public bool centerLabel = true;
        public tk2dTextMesh label;

        public bool isUsingScaleWorkaround = true;

        public int lineWidth = 5;
        public Transform backgroundSprite;
        protected char[] _splitChars;
        public tk2dSprite image;

        public Vector3 messageLabelOffset;

        public string text
        {
            set
            {
                // Commit runs before centering, so centering works on the newly wrapped text.
                label.text = TextMeshUtility.GetWordWrappedTextExplicitLinebreaks(value, lineWidth, _splitChars);
                label.Commit();

                if (!centerLabel)
                {
                    return;
                }

                if (isUsingScaleWorkaround)
                {
                    TextMeshUtility.CenterLabelWithScaleWorkaround(backgroundSprite, label, messageLabelOffset);
                }
                else
                {
                    TextMeshUtility.CenterLabel(backgroundSprite, label, messageLabelOffset);
                }
            }
            get { return label.text; }
        }

        protected virtual void Awake()
        {
            ReferenceChecker.Check(gameObject, label);
            ReferenceChecker.Check(gameObject, backgroundSprite);

            // Only the space character is passed as a break point for wrapping.
            _splitChars = new[] {' '};
            if (label == null)
            {
                Debug.LogError("MessageBox is missing its text mesh!");
            }

            // The image is hidden on awake, so it appears only after ShowImage is called.
            HideImage();
        }

        public void ShowImage()
        {
            if (image != null)
            {
                image.GetComponent<Renderer>().enabled = true;
            }
        }

        public void HideImage()
        {
            if (image != null)
            {
                image.GetComponent<Renderer>().enabled = false;
            }
        }

        /// <summary>
        /// A null name leaves the current sprite unchanged; otherwise the name is resolved to a
        /// sprite id on the same image.
        /// </summary>
        public void SetSprite(string sprite)
        {
            if (sprite != null)
            {
                image.spriteId = image.GetSpriteIdByName(sprite);
            }
        }
    }
}
