using TMPro;
using UnityEngine;
using zenvelin.sbr2.server;

namespace zenvelin.sbr2
{
    /// <summary>
    /// Feedback and newsletter panel of the alpha. Sent feedback or a newsletter sign-up marks the
    /// save game's AlphaFeedbackGiven and closes the panel. Nothing is sent without a valid mail
    /// address, nor feedback without a text: the status says what is missing.
    /// </summary>
    public class UiFeedbackNewsletter : MonoBehaviour
    {
        public SaveGameProvider SaveGameProvider;
        public TMP_InputField EmailInput;
        public TMP_InputField FeedbackInput;
        public TextMeshProUGUI StatusTf;

        public const string NewsletterSource = "alpha";

        /// <summary>
        /// Answers its own buttons: "SendFeedbackBtn", "NewsletterBtn" and "CloseBtn".
        /// </summary>
        public bool OnPointerClick(GameObject target)
        {
            if (!target.transform.IsChildOf(transform))
                return false;

            if (target.name.Contains("SendFeedbackBtn"))
            {
                if (!canSend(withFeedback: true))
                    return true;
                StatusTf.text = "Sending..";
                ServerAPI.Instance.SendSupportRequest(EmailInput.text, FeedbackInput.text, onSent);
                return true;
            }
            else if (target.name.Contains("NewsletterBtn"))
            {
                if (!canSend(withFeedback: false))
                    return true;
                StatusTf.text = "Sending..";
                ServerAPI.Instance.NewsletterNew(EmailInput.text, NewsletterSource, onSent);
                return true;
            }
            else if (target.name.Contains("CloseBtn"))
            {
                gameObject.SetActive(false);
                return true;
            }

            return false;
        }

        /// <summary>
        /// False, with the status saying what is missing, without a valid mail address or, for
        /// feedback, without its text.
        /// </summary>
        protected bool canSend(bool withFeedback)
        {
            if (!Utils.IsMail(EmailInput.text))
                StatusTf.text = "Please enter a valid e-mail address.";
            else if (withFeedback && string.IsNullOrWhiteSpace(FeedbackInput.text))
                StatusTf.text = "Please enter your feedback.";
            else
                return true;
            return false;
        }

        protected void onSent(Request request)
        {
            if (request.IsSuccess())
            {
                SaveGameProvider.SaveGame.AlphaFeedbackGiven = true;
                SaveGameProvider.Persist();
                StatusTf.text = "Thank you!";
                gameObject.SetActive(false);
            }
            else
            {
                StatusTf.text = "Sending failed, please try again.";
            }
        }
    }
}
