namespace Ixtarex.Util {
    public class Utf8Checker {
    }
}
