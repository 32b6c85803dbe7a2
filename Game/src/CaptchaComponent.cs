/*
 * Hands out and checks captchas for a player. GetCaptcha asks the generator for a full result,
 * stores its answer part in the repository and returns only the question and puzzle, keyed by a
 * fresh Id. ValidateCaptcha later looks that Id up, rejects it once it is older than the
 * configured expiry in minutes, and compares the submitted entries with the stored answer. A
 * correct answer removes the stored captcha and sweeps expired ones; a wrong one leaves it in
 * place, so the same Id can be answered again until it expires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;

namespace Game
{
    [Component("Meta/Captcha", false)]
    public class CaptchaComponent : Component
    {
        public enum CaptchaSessionStatus
        {
            Valid,
            Expired,
            Banned
        }

        private ICaptchaGenerator _generator;
        private ICaptchaRepository _repository;
        private GameDatabase _gameDatabase;
        private const int MAX_PUZZLE_HEROES = 10;
        private static bool _isCaptchaEnabled = false;
        private static bool _skipCaptchaCooldown = false;
        private static bool _skipCaptchaBanCheck = false;


        #region Remote Debug

        [Debug( "Captcha" )] public static bool IsCaptchaEnabled { set => _isCaptchaEnabled = value; }
        [Debug( "Captcha" )] public static bool SkipCaptchaCooldown { set => _skipCaptchaCooldown = value; }
        [Debug( "Captcha" )] public static bool SkipCaptchaBanCheck { set => _skipCaptchaBanCheck = value; }

        [Debug( "Captcha" )]
        public static void ResetCaptcha()
        {
        }

        #endregion

        /// <summary>
        /// Binds the generator, repository and database that both request methods use, so it must
        /// run before either of them.
        /// </summary>
        public override void OnStart()
        {
            _generator = new CharactersMatrixProvider();
            _repository = new CaptchaInMemoryRepository();
            _gameDatabase = GameDatabase.Instance;
        }

        public async Task<CaptchaResponse> GetCaptcha( PlayerProfileComponent profile, bool skipTimeInterval, CancellationToken ct )
        {
            CaptchaResponse captchaResponse = null;
            if ( profile == null )
            {
                captchaResponse = new CaptchaResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure };
                return captchaResponse;
            }
            {
                // For example, level 14 is cut to 10 and level 7 stays 7; the generator then picks
                // that many distinct heroes, or fewer if the database holds fewer.
                int playerLevel = profile.GetCurrentLevel();
                // If player level is below 10, all heroes that are below current player level are allowed in the captcha puzzle
                // Otherwise, use level 10 as max for puzzle
                if ( playerLevel > MAX_PUZZLE_HEROES )
                    playerLevel = MAX_PUZZLE_HEROES;
                var result = _generator.GetCaptchaResult( _gameDatabase, playerLevel );
                // Only the answer and creation time are stored; the client copy below leaves the
                // answer out.
                _repository.Add( new ServerCaptchaResult { Id = result.Id, CreatedDate = result.CreatedDate, Answer = result.Answer } );
                captchaResponse = new CaptchaResponse() { Status = UserInterfaceRequestResponse.RequestStatus.Success };
                captchaResponse.Captcha = new ClientCaptchaResult { Id = result.Id, Question = result.Question, Puzzle = result.Puzzle };
            }
            return captchaResponse;
        }

        /// <summary>
        /// Returns Failure for a missing profile, an unknown id or an expired captcha; otherwise it
        /// returns Success, with isValidAnswer telling whether the entries matched.
        /// </summary>
        public async Task<CaptchaValidationResponse> ValidateCaptcha( PlayerProfileComponent profile, string id, List<KeyValuePair<string, int>> answer, CancellationToken ct )
        {
            CaptchaValidationResponse truncated = new CaptchaValidationResponse();
            truncated.Status = UserInterfaceRequestResponse.RequestStatus.Failure;

            DateTime expiryDate = DateTime.UtcNow;
            int expiryTime = GlobalData.Instance.captchaSettings.captchaExpiryTime;
            // This is the expiry cutoff: with an expiry of 5 minutes, a captcha created 6 minutes
            // ago lies before the cutoff and is rejected, while one created 4 minutes ago passes.
            expiryDate -= TimeSpan.FromMinutes( expiryTime );

            {
                if ( profile == null )
                    return truncated;
                ServerCaptchaResult result = _repository.GetCaptcha( id );
                if ( result == null || result.CreatedDate < expiryDate ) // captcha expired
                    return truncated;
                if ( IsPuzzleComplete( result.Answer, answer ) == false ) // answers do not match
                {
                    CaptchaValidationResponse validationResponse = new CaptchaValidationResponse();
                    validationResponse.Status = UserInterfaceRequestResponse.RequestStatus.Success;
                    validationResponse.isValidAnswer = false;
                    return validationResponse;
                }
                else
                {
                    // Removing the id first stops a correct answer from being accepted twice,
                    // since a later lookup finds nothing; CleanUp then drops every captcha past
                    // the same expiry cutoff.
                    _repository.Remove( id ); // clean up answered captcha
                    _repository.CleanUp(); // clean up expired captchas
                    CaptchaValidationResponse validationResponse = new CaptchaValidationResponse();
                    validationResponse.Status = UserInterfaceRequestResponse.RequestStatus.Success;
                    validationResponse.isValidAnswer = true;
                    return validationResponse;
                }
            }
            return truncated;
        }

        /// <summary>
        /// Both lists must be non-empty, equally long and match entry by entry in the same order,
        /// so an empty stored answer never validates.
        /// </summary>
        private bool IsPuzzleComplete( List<KeyValuePair<string, int>> answer, List<KeyValuePair<string, int>> puzzleState )
        {
            if ( answer == null || puzzleState == null ||
                 answer.Count == 0 || puzzleState.Count == 0 ||
                 answer.Count != puzzleState.Count )
                return false;
            for ( int i = 0; i < answer.Count; i++ )
                if ( answer[ i ].Key != puzzleState[ i ].Key || answer[ i ].Value != puzzleState[ i ].Value )
                    return false;
            return true;
        }
    }
}
