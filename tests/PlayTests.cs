/*
 * Plays levels through swipe, drag and tap helpers and checks the rules behind them: cutting a
 * piece, dropping it on the boat, the wrong-charge fall-back, piece geometry, shape detection,
 * grid marking, reset and saving. Most tests call Play.Start and open a level by theme, harbour
 * and level index first. AddPiece adds extra pieces, Touch feeds single touch frames and Cells
 * builds loose cell sets.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlayTests
{
	[Fact]
	public void ASliceAndADropOnTheBoatMeetTheTaskAndBuildTheNextGame()
	{
		Play.Start();
		Play.Level(0, 0, 1);
		Assert.Equal(3, GameScreen.task);
		// A vertical cut at x -1.9 splits the level's 5 into a 2 and a 3; the charges come back in
		// no set order, hence the sort.
		Play.Swipe(-1.9f, 1, -1.9f, -2);
		List<int> charges = Play.Pieces().ConvertAll(p => p.charge);
		charges.Sort();
		Assert.Equal(new List<int> { 2, 3 }, charges);

		// The 3 lies under (-0.5, -0.5) and matches task 3, so Piet plays insert and, after the
		// wait, game 1 opens with task 2.
		Play.DragToBoat(-0.5f, -0.5f);
		Assert.Equal(3, GameScreen.currentBoat.charge.charge);
		Assert.True(GameObject.Find("Piet").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("insert"));
		Host.Wait(5);
		Assert.Equal(1, Play.Manager.gameScreen.gameIndex);
		Assert.Equal(2, GameScreen.task);
		Assert.Equal(new List<int> { 2 }, Play.Pieces().ConvertAll(p => p.charge));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void AWrongChargeOverTheBoatShowsTheErrorAndFallsBackIntoTheGrid()
	{
		Play.Start();
		Play.Level(0, 0, 1);
		// Drags the uncut 5 straight onto the boat; 5 is not the task's 3, so Piet shows minCharge
		// and the piece falls back below y 0.
		Host.Run("swipe " + Play.Px(-2.5f, -0.5f) + " " + Play.Px(7, 1.5f));
		Assert.True(GameObject.Find("Piet").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("minCharge"));
		Host.Wait(1);
		Assert.Null(GameScreen.currentBoat.charge);
		Assert.Single(Play.Pieces());
		Assert.True(Play.Pieces()[0].transform.position.y < 0);
		Assert.False(GameScreen.isFinished);
	}
}

public class PlayRuleTests
{
	/// <summary>
	/// Loads a named piece prefab from Boxes, parents it to the box holder at a world point and
	/// initialises it, so swipes cut it like a level's own pieces.
	/// </summary>
	static BoxBase AddPiece(string name, float x, float y)
	{
		BoxBase piece = Utils.GetGameObject("Boxes/" + name).GetComponent<BoxBase>();
		piece.transform.SetParent(Play.Manager.gameScreen.boxHolder);
		piece.transform.position = new Vector2(x, y);
		piece.init(true, null, null, 0);
		return piece;
	}

	[Fact]
	public void SetBoxesGivesBordersSizeAndCentreOfMass()
	{
		Play.Start();
		Play.Level(0, 0, 0);
		BoxBase bent = AddPiece("L3", 2.5f, -0.5f);
		// Borders are taken from the piece's own origin: placed at x 2.5, the L3 still spans -0.5
		// to 1.5 on both axes.
		Assert.Equal(new[] { -0.5f, 1.5f, -0.5f, 1.5f }, new[] { bent.leftBorder, bent.rightBorder, bent.bottomBorder, bent.topBorder });
		Assert.Equal(2, bent.boxWidth);
		Assert.Equal(2, bent.boxHeight);
		Assert.Equal(new Vector2(0.5f, 0.5f), bent.centerOfMass);
		Assert.Equal(3, bent.charge);
		BoxBase straight = Play.Pieces()[0];
		Assert.Equal(3, straight.boxWidth);
		Assert.Equal(1, straight.boxHeight);
		Assert.Equal(new Vector2(1, 0), straight.centerOfMass);
	}

	[Fact]
	public void ABentPieceIsCutAcrossItsBendAndAnUnbreakableOneRefusesTheCut()
	{
		Play.Start();
		Play.Level(0, 0, 0);
		AddPiece("L3", 2.5f, -0.5f);
		Play.Swipe(1.3f, 0.1f, 4.2f, 0.1f);
		List<int> charges = Play.Pieces().ConvertAll(p => p.charge);
		charges.Sort();
		Assert.Equal(new List<int> { 1, 2, 3 }, charges);

		Play.Start();
		// Setting type u on the level's first asset before loading makes its piece unbreakable, so
		// the cut that split it before leaves the 5 whole.
		Play.Manager.dataMain.DataThemes[0].Harbours[0].Level[1].games[0].assets[0].type = "u";
		Play.Level(0, 0, 1);
		Assert.True(Play.Pieces()[0].unbreakable);
		Play.Swipe(-1.9f, 1, -1.9f, -2);
		Assert.Equal(new List<int> { 5 }, Play.Pieces().ConvertAll(p => p.charge));

		// Down past the five's left end cuts nothing; the same swipe, going on to the right of that cell's centre, cuts it off.
		Play.Start();
		Play.Level(0, 0, 1);
		Touch(TouchPhase.Began, -3.6f, 1);
		for (int i = 1; i <= 5; i++) Touch(TouchPhase.Moved, -3.6f, 1 - 0.6f * i);
		Assert.Single(Play.Pieces());
		for (int i = 1; i <= 5; i++) Touch(TouchPhase.Moved, -3.6f + 0.12f * i, -2);
		Touch(TouchPhase.Ended, -3, -2);
		Input.touches = new Touch[0];
		Host.Wait(1);
		List<int> cut = Play.Pieces().ConvertAll(p => p.charge);
		cut.Sort();
		Assert.Equal(new List<int> { 1, 4 }, cut);
	}

	static void Touch(TouchPhase phase, float x, float y)
	{
		// Maps world units to pixels at 100 per unit around (1024, 768), so (-3.6, 1) becomes
		// (664, 868), then runs one engine step.
		Input.touches = new[] { new Touch { fingerId = 0, phase = phase, position = new Vector2(x * 100 + 1024, y * 100 + 768) } };
		Engine.Step(Host.FrameTime);
	}

	static List<Box> Cells(params int[] xy)
	{
		// Each x, y pair becomes a Box child at that local position, so Cells(0, 0, 1, 0) gives
		// two cells side by side.
		Engine.BeginBuild();
		GameObject holder = new GameObject("shape");
		List<Box> cells = new List<Box>();
		for (int i = 0; i < xy.Length; i += 2)
		{
			GameObject cell = new GameObject("cell");
			cell.transform.SetParent(holder.transform);
			cell.transform.localPosition = new Vector3(xy[i], xy[i + 1], 0);
			cells.Add(cell.AddComponent<Box>());
		}
		Engine.MakeAsset(holder);
		Engine.EndBuild();
		return cells;
	}

	[Fact]
	public void ShapesOfFiveAndTenCellsAreDetected()
	{
		// Two rows of five still read horizontal, while four in a row with one on top match no
		// shape.
		Assert.Equal("horizontal", BoxShapDetection.detectShape(null, Cells(0, 0, 1, 0, 2, 0, 3, 0, 4, 0)));
		Assert.Equal("vertical", BoxShapDetection.detectShape(null, Cells(0, 0, 0, 1, 0, 2, 0, 3, 0, 4)));
		Assert.Equal("horizontal", BoxShapDetection.detectShape(null, Cells(0, 0, 1, 0, 2, 0, 3, 0, 4, 0, 0, 1, 1, 1, 2, 1, 3, 1, 4, 1)));
		Assert.Null(BoxShapDetection.detectShape(null, Cells(0, 0, 1, 0, 2, 0, 3, 0, 0, 1)));
	}

	[Fact]
	public void TheGridHasItsGroundRowsAndMarksThePlacedCells()
	{
		Play.Start();
		Play.Level(0, 0, 0);
		Grid grid = Play.Manager.gameScreen.grid;
		Assert.Equal(168, grid.items.Count);
		Assert.True(grid.items[84].isGround && grid.items[84].isSky);
		Assert.True(grid.items[96].lastLine && !grid.items[96].isSky);
		Assert.False(grid.items[108].lastLine || grid.items[108].isSky);
		// Each placed cell disables its grid item, which points back at the cell.
		foreach (Box cell in Play.Pieces()[0].boxes)
		{
			Assert.False(cell.gridItem.enable);
			Assert.Equal(cell, cell.gridItem.currentBox);
			Assert.True(cell.gridItem.isGround);
		}
		Assert.Equal(86, Play.Pieces()[0].centerBox.gridItem.id);
	}

	[Fact]
	public void ResetRebuildsTheBoxesAndBackSavesADroppedLevel()
	{
		string folder = Play.Start();
		Play.Level(0, 0, 1);
		Play.Swipe(-1.9f, 1, -1.9f, -2);
		Assert.Equal(2, Play.Pieces().Count);
		Play.Tap("GameScreen/btnReset");
		Host.Wait(1);
		Assert.Equal(new List<int> { 5 }, Play.Pieces().ConvertAll(p => p.charge));

		// Back in the level's second game, after a drop in the first: the drop is saved.
		Play.Swipe(-1.9f, 1, -1.9f, -2);
		Play.DragToBoat(-0.5f, -0.5f);
		Host.Wait(6);
		Assert.True(Play.Manager.dataToSave);
		Play.Tap("GameScreen/btnBack");
		Host.Wait(1);
		Assert.Equal(new List<string> { "ThemeSelection" }, Host.Screens());
		Assert.Empty(Play.Manager.gameScreen.boxHolder.GetComponentsInChildren<BoxBase>());
		Assert.Contains("<level status=\"1\" newBox=\"B2\">", Play.SavedText(folder));
	}
}
