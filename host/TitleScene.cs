// Scene "Title": DataController (kept across scenes), PreGameController with the title screen, the beta
// agreement, the gender prompt and the loading screen, and the debug ad button. Blank placeholders stand for the art.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
	public static class TitleScene
	{
		public static void Build()
		{
			GameObject cam = Obj("Main Camera", null, typeof(Camera));
			cam.tag = "MainCamera";

			// The costume meshes the shop and the player switch between (indexed by a costume's model id, 0 to 4).
			DataController data = Obj("DataController", null, typeof(DataController)).GetComponent<DataController>();
			Fill(data, data.transform, new Dictionary<string, int> { { "CostumeMesh", 5 } });
			foreach (SkinnedMeshRenderer r in data.CostumeMesh)
				r.sharedMesh = new Mesh { name = r.name };

			Transform canvas = Obj("Canvas").transform;
			PreGameController pre = Obj("PreGameController", null, typeof(PreGameController)).GetComponent<PreGameController>();
			pre.title_blinker = Obj("title_blinker", null, typeof(Image));
			pre.title_textLoading = Label("title_textLoading", "Loading...");
			pre.title_texTapToPlay = Label("title_texTapToPlay", "Tap to Play");
			Fill(pre, canvas);
			Add(pre.title_btn_continue.gameObject, typeof(AudioSource));
			pre.btn_Accept.GetComponentInChildren<Text>().text = "Accept";
			pre.btn_Male.GetComponentInChildren<Text>().text = "Male";
			pre.btn_Female.GetComponentInChildren<Text>().text = "Female";
			Put(pre.TitleScreen, pre.title_blinker, pre.title_textLoading, pre.title_texTapToPlay, pre.title_btn_continue, pre.title_txt_versionNum);
			Put(pre.BetaAgreement, pre.btn_Accept);
			Put(pre.GenderSelect, pre.btn_Male, pre.btn_Female);
			Put(pre.LoadingScreen, pre.LoadingTip);
			Off(pre.BetaAgreement, pre.GenderSelect, pre.LoadingScreen);

			Obj("AdTest", null, typeof(DisplayAdTest));
		}

		static GameObject Label(string name, string text)
		{
			GameObject go = Obj(name, null, typeof(Text));
			go.GetComponent<Text>().text = text;
			return go;
		}
	}
}
