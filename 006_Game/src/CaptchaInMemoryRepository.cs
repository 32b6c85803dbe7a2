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
                _captchas.RemoveAll( c => c.CreatedDate < date );
            }
        }

        public void Remove( String id ) => _captchas.RemoveAll( c => c.Id == id );
    }
}
