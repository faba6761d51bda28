/*
 * Shared asset that passes calls through to the phone. PhoneController and PhoneOS register
 * themselves with the two setters, and other code calls the remaining methods without holding
 * scene references. Each of those methods dereferences a registered object, so the matching setter
 * must run first.
 */
using Cooking.Audio;
using Cooking.MobileSim;
using UnityEngine;

namespace Cooking.Phone
{
    [CreateAssetMenu(fileName = nameof(PhoneAPI), menuName = "Cooking/" + nameof(PhoneAPI))]
    public class PhoneAPI : ScriptableObject
    {
        private PhoneController phoneController;
        private PhoneOS phoneOS;

        public void SetPhoneController(PhoneController phoneController)
        {
            this.phoneController = phoneController;
        }

        public void SetPhoneOS(PhoneOS phoneOS)
        {
            this.phoneOS = phoneOS;
        }

        public void ChangePhoneState(PhoneState phoneState)
        {
            phoneController.ChangePhoneState(phoneState);
        }

        public void RevealPhone()
        {
            phoneController.RevealPhone();
        }

        public void Vibrate(float level = 1f)
        {
            phoneController.Vibrate(level);
        }

        public void MessageRing(bool isReceive)
        {
            // Receiving and sending use different sounds, both played at the phone controller's
            // transform.
            AudioManager.Play(isReceive ? FMODConstants.Events.Phone.Message.ReceiveMessage : FMODConstants.Events.Phone.Message.SendMessage, phoneController.transform);
        }

        public bool IsPhoneAwake()
        {
            return phoneOS.IsPhoneState(PhoneOSState.Awake);
        }

        public void SavePhoto(PhotoInfo photoInfo)
        {
            phoneOS.photosApp.SavePhoto(photoInfo);
        }

        public void SetExclusive(bool to)
        {
            phoneController.SetExclusive(to);
        }

        public void ResetUnreadMessageCount()
        {
            phoneOS.ResetUnreadMessageCount();
        }
    }
}
