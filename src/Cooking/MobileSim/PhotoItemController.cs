/*
 * One tile in the photo grid. It shows a texture in its RawImage and, when clicked, passes that
 * texture to onSelect. The cast requires the image to hold a Texture2D.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityUtilities;

namespace Cooking.MobileSim {
    public class PhotoItemController : MonoBehaviour, IPointerClickHandler {
        [SerializeField]
        protected RawImage rawImage;
        public Action<Texture2D> onSelect;
        public void OnPointerClick(PointerEventData eventData) {
            this.onSelect?.Invoke((Texture2D)rawImage.texture);
        }

        public void SetImage(Texture2D texture) {
            rawImage.texture = texture;
        }
    }
}
