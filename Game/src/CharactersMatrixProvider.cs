using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    public class CharactersMatrixProvider : ICaptchaGenerator
    {
        /// <summary>
        /// Builds a matrix of matrixElements champions of the database, each at its position
        /// (the puzzle), and asks for the champions of one element at the even or odd positions
        /// (the question); the answer is those puzzle entries, in matrix order.
        /// </summary>
        public CaptchaResult GetCaptchaResult( GameDatabase gameDatabase, int matrixElements )
        {
            List<BaseHeroData> heroes = gameDatabase.Heroes.Cast<BaseHeroData>().GroupBy( h => h.HeroID ).Select( g => g.First() ).ToList();
            List<BaseHeroData> matrix = new List<BaseHeroData>();
            while ( matrix.Count < matrixElements && heroes.Count > 0 )
            {
                int pick = (int)( GameRandom.NonDeterministic.NextDouble * heroes.Count ) % heroes.Count;
                matrix.Add( heroes[ pick ] );
                heroes.RemoveAt( pick );
            }

            List<KeyValuePair<String, int>> puzzle = new List<KeyValuePair<String, int>>();
            for ( int i = 0; i < matrix.Count; i++ )
                puzzle.Add( new KeyValuePair<String, int>( matrix[ i ].HeroID, i ) );

            // The asked element and parity are those of one champion of the matrix, so the answer
            // holds at least that one (an empty matrix gives an empty question and answer).
            Question question = new Question();
            List<KeyValuePair<String, int>> answer = new List<KeyValuePair<String, int>>();
            if ( matrix.Count > 0 )
            {
                int asked = (int)( GameRandom.NonDeterministic.NextDouble * matrix.Count ) % matrix.Count;
                Element element = matrix[ asked ].Element;
                int parity = asked % 2;
                question = new Question( element.ToString(), parity == 0 ? "Even" : "Odd" );
                answer = puzzle.Where( p => matrix[ p.Value ].Element == element && p.Value % 2 == parity ).ToList();
            }

            return new CaptchaResult
            {
                Id = Guid.NewGuid().ToString(),
                Question = question,
                Puzzle = puzzle,
                Answer = answer,
                CreatedDate = DateTime.UtcNow
            };
        }
    }
}
