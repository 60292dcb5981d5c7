// Stand-in for the GAF SDK's movie clip (GAF.Core): a frame counter that advances one frame per Update while playing, looping its sequence.
using UnityEngine;

namespace GAF.Core
{
	public class GAFSequence
	{
		public uint startFrame, endFrame;
		public GAFSequence(string name, uint startFrame, uint endFrame) { this.startFrame = startFrame; this.endFrame = endFrame; }
	}

	public class GAFMovieClip : MonoBehaviour
	{
		public GAFSequence currentSequence = new GAFSequence("Default", 1, 1);
		uint frame = 1;
		bool playing;

		public bool isPlaying() { return playing; }
		public uint getCurrentFrameNumber() { return frame; }

		public void gotoAndPlay(uint frameNumber) { frame = frameNumber; playing = true; Debug.Log("GAF '" + name + "' plays from frame " + frame); }
		public void gotoAndStop(uint frameNumber) { frame = frameNumber; playing = false; Debug.Log("GAF '" + name + "' stops at frame " + frame); }

		void Update()
		{
			if (!playing) return;
			frame = frame >= currentSequence.endFrame ? currentSequence.startFrame : frame + 1;
		}
	}
}
