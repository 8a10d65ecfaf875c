using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Pieces that stand alone: the prism mesh, the mimicking label, interface text and the debug label.
/// </summary>
public class PiecesTests : GameTest {

	[Fact]
	public void MeshTestBuildsAClosedPrismFromTheTriangulatedPolygon () {
		new GameObject("Mesh Test").AddComponent<MeshTest>();
		EngineHost.Frame();

		GameObject prism = GameObject.Find("Mesh Object");
		Mesh mesh = prism.GetComponent<MeshFilter>().mesh;
		Assert.Same(mesh, prism.GetComponent<MeshCollider>().sharedMesh);
		// The three outline points appear once at depth -10 and once at depth 10.
		Assert.Equal(6, mesh.vertices.Length);
		// Front, back and three sides of two triangles each.
		Assert.Equal(24, mesh.triangles.Length);
		Assert.Equal(new Vector3(24, 0, -10), mesh.bounds.min);
		Assert.Equal(new Vector3(75, 85.5f, 10), mesh.bounds.max);

		// A concave outline: the front triangles cover its area exactly, the back face mirrors them.
		Vector2[] notched = { new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 4), new Vector2(2, 1), new Vector2(0, 4) };
		int[] triangles = MeshTest.CreateMesh(notched).triangles;
		// The five points give three front and three back triangles of 3 indices each, plus 5
		// sides of two triangles each.
		Assert.Equal(2 * 9 + 5 * 6, triangles.Length);
		float area = 0;
		for (int t = 0; t < 9; t += 3) {
			Vector2 a = notched[triangles[t]], b = notched[triangles[t + 1]], c = notched[triangles[t + 2]];
			// Half the absolute cross product is a triangle's area. The notched outline is 16
			// minus the notch's 4 × 3 / 2 = 6, so 10.
			area += Mathf.Abs((b.x - a.x) * (c.y - a.y) - (c.x - a.x) * (b.y - a.y)) / 2;
		}
		Assert.Equal(10f, area);
		// Each back triangle is a front one in reverse order, using back vertices that start at
		// index 5.
		Assert.Equal(Enumerable.Range(0, 9).Select(k => triangles[k / 3 * 3 + 2 - k % 3] + 5), triangles.Skip(9).Take(9));
	}

	[Fact]
	public void UIMimicCopiesItsSourcesAtStartAndWhenThePrimaryWindowIsReady () {
		GameObject go = new GameObject("Mimic");
		UIMimic mimic = go.AddComponent<UIMimic>();
		mimic.text = new GameObject("Text").AddComponent<Text>();
		mimic.mimicText = new GameObject("Source").AddComponent<Text>();
		mimic.image = new GameObject("Image").AddComponent<Image>();
		mimic.mimicImage = new GameObject("Source Image").AddComponent<Image>();
		mimic.mimicText.text = "12 crowns";
		EngineHost.Frame();
		Assert.Equal("12 crowns", mimic.text.text);

		mimic.mimicText.text = "40 crowns";
		mimic.mimicImage.sprite = Resources.Load<Sprite>("Graphics/coin");
		// The component copies its sources again when this message arrives.
		go.SendMessage("OnPrimaryWindowReady");
		Assert.Equal("40 crowns", mimic.text.text);
		Assert.Same(mimic.mimicImage.sprite, mimic.image.sprite);
	}

	[Fact]
	public void LocaleTextFillsItsPlacesInOrderAndGivesUnknownKeysBack () {
		Assert.Equal("Purchase Sword for $5?", Locale.Text("purchase.buy", "Sword", "5"));
		// Places are filled one after another, so a value holding "$2" is itself filled by the
		// second value.
		Assert.Equal("Purchase 7 for $7?", Locale.Text("purchase.buy", "$2", "7"));
		// A place with no value stays in the text.
		Assert.Equal("Please enter your $1.", Locale.Text("home.please.enter"));
		// An unknown key comes back as itself, and its values are ignored.
		Assert.Equal("no.such.key", Locale.Text("no.such.key", "x"));
		Assert.Equal("", Locale.Text("item.rarity.0"));
	}

	[Fact]
	public void DebugLabelShowsThePlayerZoneAndRendererOnceToggled () {
		// The game scene needs this builder to load.
		EngineHost.sceneBuilder = Scenes.Build;
		Application.LoadLevel("game");
		Zone.main.Setup("Sandbox", 40, 40, 20, 20);
		Assert.Null(GameObject.Find("Debug Label"));

		Messenger.Broadcast("debugInfoToggled");
		// The label only appears on the frame after the toggle.
		EngineHost.Frame();

		Assert.Equal("Player  #0 at (0.0, 0.0), health 1, xp 0, level 0, crowns 0, points 0\nSkills: \nInventory: \n"
			+ "Zone Sandbox (Ready) 40x40, chunks active 0, pending 0, explored 0\n"
			+ "Placed blocks 0, signs 0, block colliders 0, grid off, lighting on, last hit (0.0, 0.0) Allowed",
			GameObject.Find("Debug Label").GetComponent<Text>().text);
	}
}
