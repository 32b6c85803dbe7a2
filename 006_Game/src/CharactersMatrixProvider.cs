namespace Game
{
    public class CharactersMatrixProvider : ICaptchaGenerator
    {
    }
}
