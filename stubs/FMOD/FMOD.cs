// Silent stand-in for FMOD (FMOD's native library can't be had): the result codes the stand-in's
// Studio calls in FMOD_Studio.cs return.
namespace FMOD;

public enum RESULT {
	OK,
	ERR_INVALID_HANDLE,
}
