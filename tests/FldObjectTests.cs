using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class FldObjectTests
{
	// Model 0: a box with the material "glow"; model 1: a triangle with an untextured material and
	// two shape children to morph between (s1 stretches vertex 1 from x 1 to x 3).
	const string c_fld = "object fld\nobject box\nmesh\nv 0 0 0\nv 1 0 0\nv 0 1 0\ntri 0 1 2\nmaterial glow\ntexture _MainTex _fo/t\n"
		+ "object morph\nmesh\nv 0 0 0\nv 1 0 0\nv 0 1 0\ntri 0 1 2\nmaterial plain\n"
		+ "object s0\nparent 2\nmesh\nv 0 0 0\nv 1 0 0\nv 0 1 0\nobject s1\nparent 2\nmesh\nv 0 0 0\nv 3 0 0\nv 0 1 0\n";

	// A PMV motion moving x from 0 to 10 over 10 frames (scale 1 to 2).
	static MapData Pmv(int repeat, int delay, int repeatDelay, int flag = 0)
	{
		return new MapData().Mot(flag, 2, repeat, delay, repeatDelay, 10).I(0).X(0, 0, 0, 0, 0, 0, 1, 1, 1).I(10).X(10, 0, 0, 0, 0, 0, 2, 2, 2);
	}

	// A material animation of "glow" over 10 frames, from red to blue, always or in its event only.
	static MapData Sra(int eventId)
	{
		return new MapData().B(Encoding.ASCII.GetBytes("glow\0")).B(new byte[32]).Mot(0, 2, -1, 0, 0, 10, eventId)
			.I(0).F(0, 0, 0, 0, 1, 0, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0).I(10).F(0, 0, 0, 0, 0, 0, 1, 1, 0, 0, 0, 0, 0, 0, 0, 0);
	}

	static FldObject Load(string name, byte[] map, FldObject f = null)
	{
		Play.Boot();
		using (new TempAssets(("_fo/t.png", TempAssets.Png), ("_fo/" + name + ".fld.prefab", c_fld), ("_fo/" + name + ".map.bytes", map))) {
			f = f ?? new FldObject();
			Assert.True(f.Load("_fo/" + name));
			return f;
		}
	}

	static void Term(FldObject f)
	{
		f.Term();
		Play.Frames(1);
	}

	[Fact]
	public void FieldLoadsAndAnimates()
	{
		// Objects 0 (box, PMV 0) and 1 (morph, sequence 0, uid 5); object 2 is event 1's, uid 5.
		byte[] map = new MapData().Chunk("FHDR").I(1)
			.Chunk("FMAP").I(2, 3, 0, 0, 0, 0).Obj(1, 0, 0, 0, -1, 0).Obj(0, 1, 5, 0, 0, -1).Obj(0, 0, 5, 0, -1, -1).I(0, 0, 0).H(0, 1, -1)
			.Chunk("FETC").B(0, 0, 255, 255).X(30, 1, 2, 3, 4, 5, 6)
			.Chunk("FSEQ").I(1).H(1, 0, 0, 0, 0, -1, 0, -1, 0, 0)
			.Chunk("FSQD").Motions(new MapData().Mot(FldObject.FLD_MOTION_LOOP, 3, -1, 0, 0, 8).I(0, 0, 4, 1, 8, 0))
			.Chunk("FPMV").Motions(Pmv(-1, 0, 0))
			.Chunk("FEMV").Motions(new MapData().Mot(0, 2, -1, 0, 0, 10).I(0).X(0, 10, -20, 0, 0, 0, 0, 1, 0).I(10).X(10, 10, -20, 10, 0, 0, 0, 1, 0))
			.Chunk("FSRA").Motions(Sra(0))
			.Chunk("FEAN").I(1, 0).H(2, 3).Bytes();
		FldObject f = Load("a", map);
		Assert.Equal(3, f.GetMapObjNum());
		Assert.Equal(30f, f.GetMapEtc().fov);
		Assert.Equal(new Color(0, 0, 1, 1), f.GetMapEtc().bg_color);

		Assert.True(f.SetCameraNo(1, 0));
		f.Update();
		f.Update();
		// Frame 2 of each motion: the camera path, the object's motion, the morph and the material.
		Assert.Equal(new Vector3(2, 10, -20), f.GetCameraPos());
		Assert.Equal(new Vector3(2, 10, -20), Camera.main.transform.position);
		Assert.Equal(new Vector3(3, 0, 0), f.GetMapObjDispPos(0));
		Assert.Equal(new Vector3(1.2f, 1.2f, 1.2f), f.GetMapObjDispScl(0));
		Assert.Equal(2f, f.m_map_objs[1].model.GetComponent<MeshFilter>().mesh.vertices[1].x, 4);
		Assert.Equal(new Color(0.8f, 0, 0.2f, 1), f.m_map_objs[0].model.renderer.materials[0].color);

		f.SetMapObjAlpha(1, 16);
		f.SetMapObjOnOff(0, 1);
		f.SetMapObjPos(1, new Vector3(5, 0, 0));
		f.Update();
		Assert.Equal(16f / 31f, f.m_map_objs[1].model.renderer.materials[0].color.a, 4);
		f.SetMapObjAlpha(1, 31);
		Assert.Equal(1f, f.m_map_objs[1].model.renderer.materials[0].color.a);
		Assert.False(f.m_map_objs[0].model.gameObject.active);
		Assert.Equal(new Vector3(5, 0, 0), f.GetMapObjDispPos(1));

		// Event 1 shows object 2 and hides the object with its uid.
		Assert.Equal(1, f.SetEventAnimation(1));
		f.Update();
		Assert.False(f.m_map_objs[1].model.gameObject.active);
		Assert.True(f.m_map_objs[2].model.gameObject.active);
		Transform model = f.m_map_objs[2].model;
		Term(f);
		Assert.True(model == null);

		// The next map starts without an event: its material animation of event 1 waits.
		Load("b", new MapData().Chunk("FMAP").I(1, 1, 0, 0, 0, 0).Obj(0, 0, 0, 0, -1, -1).I(0).H(0).Chunk("FSRA").Motions(Sra(1)).Bytes(), f);
		Color color = f.m_map_objs[0].model.renderer.materials[0].color;
		f.Update();
		f.Update();
		Assert.Equal(color, f.m_map_objs[0].model.renderer.materials[0].color);
		Term(f);
	}

	[Fact]
	public void CommonAnimationRunsItsOwnMotionAfterItsDelay()
	{
		// Object 0 has common animation table 0 and runs PMV 0 until the table's animation 1
		// gives it PMV 1, a common motion played once after a 4-frame delay (2 updates).
		byte[] map = new MapData().Chunk("FMAP").I(1, 1, 0, 0, 0, 0).Obj(0, 0, 0, 0, 0, 0, 0).I(0).H(0)
			.Chunk("FSEQ").I(1).H(0, -1, 0, 0, 0, 0, 0, 0, 0, 0)
			.Chunk("FPMV").Motions(Pmv(-1, 0, 0), Pmv(1, 4, 0, FldObject.FLD_MOTION_COMMON))
			.Chunk("FCAN").I(1, 1, 0).H(0, -1, 1, 0).Bytes();
		FldObject f = Load("c", map);
		Assert.Equal(1, f.IsCommonAnimationEnd(0));
		Assert.Equal(1, f.SetCommonAnimation(0, 1));
		Assert.Equal(0, f.IsCommonAnimationEnd(0));
		foreach (float x in new float[] { 0, 0, 0, 2 }) {
			f.Update();
			Assert.Equal(x, f.GetMapObjDispPos(0).x, 4);
		}
		Term(f);
	}

	[Fact]
	public void MotionsInterpolateLoopAndWait()
	{
		// Object 0 loops for ever, object 1 plays once and stays at the end, object 2 waits 4
		// frames (2 updates) before each pass. A frame past the end wraps by the overshoot.
		byte[] map = new MapData().Chunk("FMAP").I(3, 3, 0, 0, 0, 0).Obj(0, 0, 0, 0, -1, 0).Obj(0, 0, 0, 0, -1, 1).Obj(0, 0, 0, 0, -1, 2).I(0, 0, 0).H(0, 1, 2)
			.Chunk("FPMV").Motions(Pmv(-1, 0, 0), Pmv(1, 0, 0), Pmv(-1, 4, 4)).Bytes();
		int[][] expected = {
			new[] { 0, 2, 4, 6, 8, 10, 2, 4, 6, 8, 10 },
			new[] { 0, 2, 4, 6, 8, 10, 10, 10, 10, 10, 10 },
			new[] { 0, 0, 0, 2, 4, 6, 8, 10, 0, 0, 2 } };
		FldObject f = Load("m", map);
		for (int n = 0; n < 11; n++) {
			f.Update();
			for (int k = 0; k < 3; k++) {
				Assert.Equal(expected[k][n], f.GetMapObjDispPos(k).x, 4);
			}
		}
		Term(f);
	}

	[Fact]
	public void ExtendedSequenceLoopsBackToItsFirstKey()
	{
		// A looping sequence with moves (FLD_MOTION_EX_SEQ) on a FLD_OBJ_FLAG_LOOP object: its last
		// key (frame 8) takes the first key's pose, so x runs 0, 2, 4, 2, 0 and round again.
		byte[] map = new MapData().Chunk("FMAP").I(1, 1, 0, 0, 0, 0).Obj(0, 1, 0, FldObject.FLD_OBJ_FLAG_LOOP, 0, -1).I(0).H(0)
			.Chunk("FSEQ").I(1).H(0, 0, 0, 0, 0, -1, 0, -1, 0, 0)
			.Chunk("FSQD").Motions(new MapData().Mot(FldObject.FLD_MOTION_LOOP | FldObject.FLD_MOTION_EX_SEQ, 3, -1, 0, 0, 8)
				.I(0, 0).X(0, 0, 0, 0, 0, 0, 1, 1, 1).I(4, 1).X(4, 0, 0, 0, 0, 0, 1, 1, 1).I(8, 1).X(8, 0, 0, 0, 0, 0, 1, 1, 1)).Bytes();
		FldObject f = Load("x", map);
		foreach (float x in new float[] { 0, 2, 4, 2, 0, 2, 4, 2 }) {
			f.Update();
			Assert.Equal(x, f.GetMapObjDispPos(0).x, 4);
		}
		Term(f);
	}

	[Fact]
	public void ChunkFileReadsItsLayout()
	{
		byte[] data = new MapData().Chunk("FHDR").I(7, 8)
			.Chunk("FETC").B(255, 0, 51, 255).X(-0.5f, 1.25f, 2, 3).F(0.5f, 1, 0, 1).B(97, 98, 0, 99, 0, 0).Bytes();
		ChunkFile f = new ChunkFile(new MemoryStream(data.Concat(new byte[7]).ToArray()));
		Assert.True(f.nextChunk());
		Assert.Equal("FHDR", f.getIDString());
		Assert.Equal(7, f.ReadInt32());
		// The rest of a chunk is skipped.
		Assert.True(f.nextChunk());
		Assert.Equal("FETC", f.getIDString());
		Assert.Equal(new Color(1, 0, 0.2f, 1), f.readColor());
		Assert.Equal(-0.5f, f.readFX32());
		Assert.Equal(new Vector3(1.25f, 2, 3), f.readPosition());
		Assert.Equal(new Color(0.5f, 1, 0, 1), f.readColorf());
		Assert.Equal("ab", f.getString(-1));
		Assert.Equal("c", f.getString(3));
		// Offsets count from the chunk's first data byte.
		f.fseek(4);
		Assert.Equal(-0.5f, f.readFX32());
		// Fewer than 8 bytes left end the file.
		Assert.False(f.nextChunk());
	}
}
