/*
 * Keeps photos saved during play and shows them as clickable tiles. Activation rebuilds the tiles
 * from every saved photo. Choosing a tile hands its texture to the callback given to OpenApp and
 * closes the app. SavePhoto only appends, so a photo saved while the app is open appears at the
 * next activation.
 */
using System.Collections.Generic;
using Cooking.Managers.Audio;
using Cooking.Phone;
using Cooking.Utilities.Constants;
using Mai.Extensions;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities;

namespace Cooking.MobileSim {
    public class PhotosApp : BaseApp {
        [SerializeField]
        protected PhoneAPI phoneAPI;
        [SerializeField]
        protected Transform photosContainer;
        [SerializeField]
        protected PhotoItemController photoItemPrefab;

        public OnSelectCallback onSelect;

        protected List<PhotoInfo> photos = new List<PhotoInfo>();

        public bool HasPhotos {
            get { return this.photos.Count > 0; }
        }
        
        protected override void OnSetActivated(bool toActive) {
            if (toActive) {
                this.LoadPhotos();
            }
        }

        public void OpenApp(OnSelectCallback onSelect) {
            // The callback is held until a tile is clicked, and a later OpenApp call replaces it.
            this.onSelect = onSelect;
            IsActivated = true;
            this.enabled = true;
        }

        protected void CloseApp() {
            IsActivated = false;
            this.enabled = false;
        }

        public void SavePhoto(PhotoInfo photoInfo) {
            this.photos.Add(photoInfo);
        }

        private void LoadPhotos() {
            // Clearing first stops tiles from piling up across openings, so each activation builds
            // exactly one tile per saved photo.
            GeneratorHelper.ClearChildren(this.photosContainer);
            foreach (var photo in this.photos) {
                var photoController = GeneratorHelper.GenFromPrefab(this.photoItemPrefab, this.photosContainer);
                photoController.SetImage(photo.texture);
                photoController.onSelect = HandleSelect;
            }
        }

        /// <summary>
        /// The callback runs before the app closes, so it sees the app still active.
        /// </summary>
        private void HandleSelect(Texture2D photo) {
            this.onSelect?.Invoke(photo);
            CloseApp();
        }

        public delegate void OnSelectCallback(Texture2D result);
    }
}
