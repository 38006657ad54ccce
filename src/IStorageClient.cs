/*
 * Declares a Load and a Save step, each given a SaveState.
 */
namespace M2AF
{
    interface IStorageClient
    {
        void Load(SaveState saveState);

        void Save(SaveState saveState);
    }
}
