/*
 * Event handlers for menu port items. They place a monster name plate from received parameters,
 * route packed integers to status icons and two-digit counters, load a city map, and patch map
 * overlays into a pixel buffer 1024 pixels wide. ReceiveParameters reads two Param messages in a
 * fixed order: first the name text, then the sizes and a 32-bit character mask.
 */
using System;
using UnityEngine;

public partial class MenuPortItemTable
{
	public partial class MonsterNamePlate
	{
		private void ReceiveParameters( short code )
		{
			// A code of zero or below hides the plate, and a code of 2 also places marks.
			if( 0 < code ) {
				float maxX	= float.MinValue;
				float minX	= float.MaxValue;

				MenuPort.Param	param;

				param = m_item.Receive();

				string s = param.ConvertString();

				m_fname.gameObject.SetActiveRecursively( true );

				// A leading '^' is stripped together with the character after it, and it picks the
				// larger text size when the language number is 2 or more.
				if( '^' == s[0] )
				{
					s = s.Remove( 0, 2 );

					if( GetLangages.m_langagesNumber >= 2 )
					{
						m_text.characterSize = TEXT_SIZE5*MenuParts.BIAS_FONT_SIZE;
					}
					else
					{
						m_text.characterSize = TEXT_SIZE3*MenuParts.BIAS_FONT_SIZE;
					}
				}
				else
				{
					m_text.characterSize = TEXT_SIZE3*MenuParts.BIAS_FONT_SIZE;
				}

				m_text.text = s;

				// Multi-line names get the MONSTER_NAME_H frame height, and single-line names get
				// 18.
				if( 0 <= s.IndexOf( '\n' ) )
				{
					m_fname.VariableWindow( 0, MONSTER_NAME_W, MONSTER_NAME_H, 4 );
				}
				else
				{
					m_fname.VariableWindow( 0, MONSTER_NAME_W, 18, 4 );
				}

				param = m_item.Receive();

				for( int i = 0; i < 4; i++ )
				{
					m_size[i] = param[i]*MONSTER_SIZE_BIAS;
				}

				// param[4] supplies the low 16 bits and param[5] the high 16 bits, so values 5 and
				// 1 give 0x10005, which selects characters 0, 2 and 16.
				uint	work	= ((uint)param[4])|(((uint)param[5])<<16);
				uint	check	= 1;
				uint	charaNo	= 0;

				// The loop ends when check shifts past bit 31, so at most 32 slots are tested and
				// charaNo stays below 32.
				while( 0 != check )
				{
					if( 0 != ( work & check ) )
					{
						Vector3		pos	= NativeManager.GetMeshChara((int)charaNo).m_chara.position;

						pos	= MainLoop.m_camera.WorldToScreenPoint(pos);
						pos	= TouchPad.m_camera.ScreenToWorldPoint(pos);

						// minX tracks the smallest x and maxX the largest. With monsters at x 10 and
						// 30 the plate centre is 10+(30-10)*0.5 = 20.
						if( minX > pos.x )
						{
							minX = pos.x;
						}

						if( maxX < pos.x )
						{
							maxX = pos.x;
						}

						// The last set bit wins, so m_yPos comes from the highest-numbered
						// selected character.
						m_yPos = pos.z;

						if( 2 == code )
						{
							m_markList.SetMark( m_id, pos.x );
						}
					}
					check <<= 1;
					charaNo++;
				}

				// With no bits set, minX and maxX keep their float sentinels and the centre is not
				// meaningful.
				float	cy		= m_yPos + MONSTER_NAME_Y_OFFSET;

				m_center.Set( minX+(maxX-minX)*0.5f, 0, cy );

				// Sizes 40 and 10 give a frame height of 30, which puts the name at cy+30.
				m_frameHeight	= Math.Abs( m_size[1]-m_size[2] );

				m_nameYpos	= cy + m_frameHeight;
			}
			else
			{
				m_fname.gameObject.SetActiveRecursively( false );
			}
		}
	}


	public class StatusIconChanger : MenuParts.IBase
	{
		public StatusIconChanger( Material target, MenuParts.IBase sinidoku, MenuParts.IBase noroi )
		{
			m_intChanger	= delegate( int value )
			{
				// Value 0x10006 sends 2 to sinidoku and 3 to noroi, and picks colour index 1.
				sinidoku.m_intChanger( (value&0x0003) );
				noroi.m_intChanger( ((value>>2)&0x0001)*3 );
				
				target.color	= MenuParts.s_colorList[value>>16];
			};
		}
	}


	private struct NAME_BUTTON_PARAM
	{
		public short	num;
		public float	start;
		public float	diffy;

		public NAME_BUTTON_PARAM( short num, float start, float diffy )
		{
			this.num	= num;
			this.start	= start;
			this.diffy	= diffy;
		}
	}

	private class ItemNumCTRL : MenuParts.IBase
	{
		private MenuParts.IBase.IntChanger				m_tens;
		private MenuParts.IBase.IntChanger				m_ones;

		public ItemNumCTRL( MenuParts.IBase.IntChanger tens, MenuParts.IBase.IntChanger ones )
		{
			m_tens			= tens;
			m_ones			= ones;

			m_intChanger	= Changer;
		}

		private void Changer( int value )
		{
			// Both digits get 1 for values 0 and 1, and a zero tens digit also sends 1. Value 7
			// sends 1 and 0x70, and value 42 sends 0x40 and 0x20. Only the last two digits are
			// shown.
			if( 1 < value )
			{
				int		tens	= value/10%10;
				int		ones	= value%10;

				m_tens( (0 == tens) ? 1 : tens<<4 );
				m_ones( ones<<4 );
			}
			else
			{
				m_tens( 1 );
				m_ones( 1 );
			}
		}
	}

	public class ICityMap : MenuParts.IBase
	{
		private MenuParts		m_map;

		public ICityMap( MenuPortItem item, MenuParts posf )
		{
			// Every string loads a new map texture and moves posf under it.
			m_stringChanger	= delegate( string value )
			{
				m_map	= MenuParts.CreateFromTexture( "Menu/map/"+value, true, 0.75f );
				m_map.Build( 0, 0, 2, 12, -2 );
				m_map.transform.localScale	= new Vector3( 0.99f, 0.99f, 0.99f );
				posf.transform.parent		= m_map.transform;

				item.AddParts( m_map, false );
			};
		}
	}

	private struct MAP_DIFF
	{
		public string		m_fname;
		public int			m_bits;
		public int			m_x;
		public int			m_y;
		public int			m_width;

		public MAP_DIFF( string fname, int bits, int x, int y, int width )
		{
			m_fname	= fname;
			m_bits	= bits;
			m_x		= x;
			m_y		= y;
			m_width	= width;
		}

		/// <summary>
		/// The source holds RGB triples that fill rows of m_width pixels, starting at (m_x, m_y)
		/// and stepping 1024 pixels per row, and alpha is left unchanged. For example, m_x 10 and
		/// m_y 2 start at index 2058.
		/// </summary>
		public void CheckSet( Color32[] dest, short flag )
		{
			if( 0 != ( flag&(1<<m_bits) ) )
			{
				TextAsset		asset	= Resources.Load( "Menu/map/" + m_fname ) as TextAsset;

				byte[]			source	= asset.bytes;

				int				pos		= 1024*m_y+m_x;

				int				offset	= 0;

				Resources.UnloadAsset( asset );

				int				size	= source.Length;

				while( size > offset )
				{
					int		line	= pos;

					for( int i = 0; m_width > i; i++ )
					{
						dest[line].r	= source[offset++];
						dest[line].g	= source[offset++];
						dest[line].b	= source[offset++];
						line++;
					}

					pos	+= 1024;
				}

				source	= null;
			}
		}
	}
}
