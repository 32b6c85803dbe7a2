/*
 * Stores server-side captcha answers in one static list shared by every instance, and guards each
 * read and write with a lock on that list. Captchas enter through Add. They leave through Remove
 * by id, or through CleanUp once older than the configured expiry. GetCaptcha reads them and
 * Validate checks them.
 */
using System;
using System.Collections.Generic;

namespace Game
{
    public class CaptchaInMemoryRepository : ICaptchaRepository
    {
        private static readonly List<ServerCaptchaResult> _captchas = new List<ServerCaptchaResult>();
        private static List<ServerCaptchaResult> CaptchaList { get => _captchas; }

        public void Add( ServerCaptchaResult captcha )
        {
            lock ( _captchas )
            {
                _captchas.Add( captcha );
            }
        }

        public void CleanUp()
        {
            lock ( _captchas )
            {
                var date = DateTime.UtcNow;
                date -= TimeSpan.FromMinutes( GlobalData.Instance.captchaSettings.captchaExpiryTime );
                // Uses the same cutoff as ValidateCaptcha: a captcha created earlier than now
                // minus the expiry minutes is dropped.
                _captchas.RemoveAll( c => c.CreatedDate < date );
            }
        }

        public void Remove( String id )
        {
            lock ( _captchas )
            {
                // Removes every entry with that id, so duplicates go together.
                _captchas.RemoveAll( c => c.Id == id );
            }
        }

        /// <summary>
        /// The captcha kept under that id, or null.
        /// </summary>
        public ServerCaptchaResult GetCaptcha( String id )
        {
            lock ( _captchas )
            {
                return _captchas.Find( c => c.Id == id );
            }
        }

        /// <summary>
        /// True when the captcha of that id is kept and the answer holds its answer's entries, in
        /// the same order.
        /// </summary>
        public bool Validate( String id, List<KeyValuePair<String, int>> answer )
        {
            ServerCaptchaResult captcha;
            lock ( _captchas )
            {
                // Only the lookup is locked; the comparison below works on the found object's
                // Answer list outside the lock.
                captcha = _captchas.Find( c => c.Id == id );
            }
            if ( captcha == null || captcha.Answer == null || answer == null || captcha.Answer.Count != answer.Count )
                return false;
            for ( int i = 0; i < answer.Count; i++ )
                if ( captcha.Answer[ i ].Key != answer[ i ].Key || captcha.Answer[ i ].Value != answer[ i ].Value )
                    return false;
            return true;
        }
    }
}
