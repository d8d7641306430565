/*
 * Declares the hooks through which Live2D framework code reads bytes, text, models and textures by
 * path and writes log text.
 */
namespace live2d
{
    namespace framework
    {
        /// <summary>
        ///  Live2Dを使用したアプリケーションの環境に依存する箇所を抽象化したクラス
        /// </summary>
        public interface IPlatformManager
        {
            byte[] loadBytes(string path);

            string loadString(string path);

            ALive2DModel loadLive2DModel(string path);

            /// <summary>
            /// Returns nothing, so the loaded texture has to end up on the given model under index
            /// no.
            /// </summary>
            void loadTexture(ALive2DModel model, int no, string path);

            void log(string txt);
        }
    }
}
