using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("RoadStory/UISlicedSprite")]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class UISlicedSprite : tk2dBaseSprite {
	
	Mesh mesh;
	int amountOfVertex;
	Vector2[] meshUvs;
	Vector3[] meshVertices;
	Color32[] meshColors;
	int[] meshIndices;

    #region Public Properties

    [SerializeField]
    private Vector2 _dimensions = new Vector2( 50, 50 );

    // Border size as ratio of slice
    public float borderTop = 0.2f;
    public float borderBottom = 0.2f;
    public float borderLeft = 0.2f;
    public float borderRight = 0.2f;

	Vector3 boundsCenter = Vector3.zero, boundsSize = Vector3.zero;

	#endregion

	/// <summary>
	/// Vertex index array for a 9patch
	/// </summary>
	static readonly int[] kMeshIndices = new int[] {
		// Bottom left
		0, 4, 1, 1, 4, 5,
		// Bottom right
		2, 6, 3, 3, 6, 7,
		// Top left
		8, 12, 9, 9, 12, 13,
		// Top right
		10, 14, 11, 11, 14, 15,
		// Middle middle
		5, 9, 6, 6, 9, 10,
		// Bottom middle
		1, 5, 2, 2, 5, 6,
		// Top middle
		9, 13, 10, 10, 13, 14,
		// Middle left
		4, 8, 5, 5, 8, 9,
		// Middle right
		6, 10, 7, 7, 10, 11
	};

    /// <summary>
    /// Indicates if the border of the sprite will only be shown
    /// </summary>
    [SerializeField]
    private bool _borderOnly = false;

    /// <summary>
    /// Indicatesis the border of the sprite will only be shown
    /// </summary>
    public bool BorderOnly
    {
        get
        {
            return _borderOnly;
        }
        set
        {
            if ( value != _borderOnly )
            {
                _borderOnly = value;
                UpdateIndices();
            }
        }
    }

	/// <summary>
	/// Size of the sprite in grids.
	/// </summary>
	public Vector2 dimensions
	{
		get { return _dimensions; }
		set 
        {
            if( value != _dimensions )
            {
                _dimensions = value;
                UpdateIndices();
                UpdateCollider();
            }
		}
	}

	/// <summary>
	/// The _inner dimensions.
	/// It is much easier and more readable to say that we want 200 pixels on the screen wide (because we need 200px, but because of the borders its not 200 pixels...)
	/// Like this, for example: slicedSprite.innerDimensions = new Vector2(200f, 0f);
	/// </summary>
	public Vector2 innerDimensions
	{
		get
		{
			tk2dSpriteDefinition d = collectionInst.spriteDefinitions[spriteId];
			Vector3 v = d.boundsData[1];
			// Borders are ratios of the sprite, so each is turned into texels with the sprite
			// extent over the texel size; e.g. an extent of 1 and texel 0.01 with borders of 0.2
			// each removes 40 from a dimension of 240, giving 200.
			return new Vector2(_dimensions.x - v.x / d.texelSize.x * (borderLeft + borderRight), _dimensions.y - v.y / d.texelSize.y * (borderTop + borderBottom));
		}
		set
		{
			tk2dSpriteDefinition d = collectionInst.spriteDefinitions[spriteId];
			Vector3 v = d.boundsData[1];
			Vector2 o = value;

			o.x += v.x / d.texelSize.x * (borderLeft + borderRight);
			o.y += v.y / d.texelSize.y * (borderTop + borderBottom);

			// The check compares the requested inner size with the outer size, so it is false only
			// when the borders add nothing.
			if(value != o)
            {
				_dimensions = o;
				Build();
			}
		}
	}

    /// <summary>
    /// Starting point of the component
    /// </summary>
    [SerializeField]
    private Anchor _anchor;

    /// <summary>
    /// Starting point of the component
    /// </summary>
    public Anchor anchor
    {
        get
        {
            return _anchor;
        }
        set
        {
            if ( value != _anchor )
            {
                _anchor = value;
                UpdateVertices();
                UpdateCollider();
            }
        }
    }

    /// <summary>
    /// Indicates if the center of the sprite will be tiled
    /// </summary>
    [SerializeField]
    private bool _centerTile = false;

    /// <summary>
    /// Indicates if the center of the sprite will be tiled
    /// </summary>
    public bool CenterTile
    {
        get
        {
            return _centerTile;
        }
        set
        {
            if ( value != _centerTile )
            {
                _centerTile = value;
                UpdateIndices();
            }
        }
    }

    /// <summary>
    /// Indicates if the sprite will be tiled horizontally
    /// </summary>
    [SerializeField]
    private bool _horizontalTile = false;

    /// <summary>
    /// Indicates if the sprite will be tiled horizontally
    /// </summary>
    public bool HorizontalTile
    {
        get
        {
            return _horizontalTile;
        }
        set
        {
            if ( value != _horizontalTile )
            {
                _horizontalTile = value;
                UpdateIndices();
            }
        }
    }

    /// <summary>
    /// Indicates is the sprite will be tile verically
    /// </summary>
    [SerializeField]
    private bool _verticalTile = false;

    /// <summary>
    /// Indicates is the sprite will be tile verically
    /// </summary>
    public bool VerticalTile
    {
        get
        {
            return _verticalTile;
        }
        set
        {
            if ( value != _verticalTile )
            {
                _verticalTile = value;
                UpdateIndices();
            }
        }
    }
    
	/// <summary>
	/// Indicates if the sprite will create a boxcollider.
	/// </summary>
    [SerializeField]
	protected bool _createBoxCollider = false;
    public bool CreateBoxCollider
	{ 
		get { return _createBoxCollider; }
		set 
		{ 
			if(_createBoxCollider != value)
			{
				_createBoxCollider = value;
				UpdateCollider();
			}
		}
	}


	void Awake()
	{  
        base.Awake();
        mesh = new Mesh();
        mesh.hideFlags = HideFlags.DontSave;
        GetComponent<MeshFilter>().mesh = mesh;

        // The reference is taken from an existing component so UpdateCollider resizes it instead
        // of adding a second one.
        if ( boxCollider == null )
        {
            // in runtime awake is not called if this is a prefab, so we need to fix this here
            boxCollider = GetComponent<BoxCollider>();
        }

	    // Without a collection no mesh data is built here; the first later update builds it.
	    if ( Collection )
	    {
            // This code blocks lets sprites be instantiated in the editor with valid defaults
            if ( _spriteId < 0 || _spriteId >= Collection.Count )
            {
                _spriteId = 0;
            }
            Build();
	    }	
	}   
					
	protected void OnDestroy()
	{
		// Edit mode refuses a deferred destroy, so the mesh goes at once there.
		if (mesh) {
			if (Application.isPlaying) Destroy(mesh); else DestroyImmediate(mesh);
		}
	}
	
	protected void SetColors(Color32[] dest) {
		
		// Assumption: All colors are equal
		Color col = _color;
		// With premultiplied alpha the colour channels are multiplied by alpha to match how the
		// collection's textures are blended.
		if (collectionInst.premultipliedAlpha) {
			col.r *= col.a;
			col.g *= col.a;
			col.b *= col.a;
		}
        for ( int i = 0; i < dest.Length; ++i )
        {
            dest[i] = col;
        }
    }

	protected void SetGeometry(Vector3[] vertices, Vector2[] uvs)
	{
		tk2dSpriteDefinition def = collectionInst.spriteDefinitions[spriteId];
		
		if ( def.positions.Length == 4 )
		{
			int offset = 0;	// indices offset

			// Fetching data from the sprite
            var uvTexel = def.texelSize;
	        Vector3[] spritePos = def.positions;
    		// Size in world units
			
        	var spriteWidth = spritePos[ 1 ].x - spritePos[ 0 ].x;
			var spriteHeight = spritePos[ 2 ].y - spritePos[ 0 ].y;
			
            // Border in world units
			var borderTop = this.borderTop * spriteHeight; 
			var borderBottom = this.borderBottom * spriteHeight; 
			var borderRight = this.borderRight * spriteWidth; 
			var borderLeft = this.borderLeft * spriteWidth; 
		
			// Size in world units
			float width = dimensions.x * uvTexel.x;
			float height = dimensions.y * uvTexel.y;
			
			// amount of vertex
			amountOfVertex = 16;
			
			// Center inner spriteWidth/spriteHeight
			float centerWidth = spriteWidth - borderRight - borderLeft;
			float centerHeight = spriteHeight - borderTop - borderBottom;
			
			// Center inner width/height
			float innerCenterWidth = width - borderRight - borderLeft;
			float innerCenterHeight = height - borderTop - borderBottom;	
			
			int ch = 1;
			int cv = 1;
			
			if(_horizontalTile)
				ch = (int)((innerCenterWidth / centerWidth) + 0.5f);
			if(_verticalTile)
				cv = (int)((innerCenterHeight / centerHeight) + 0.5f);
							
			// Guards against zero or negative counts when the panel is smaller than its borders,
			// which would otherwise divide by zero below.
			if(ch < 1) ch = 1;
			if(cv < 1) cv = 1;			
			// Each extra horizontal tile adds 8 vertices, four for the repeated edge column and
			// four for the restarting column; e.g. ch = 3 adds 16, giving 32 before any centre
			// tiles.
			if(ch >= 2)	amountOfVertex += (ch-1)*8;
			if(cv >= 2) amountOfVertex += (cv-1)*8;			
			// Centre tiles get their own four vertices each, so a 3 by 2 tiled centre adds 24
			// vertices.
			if(!_borderOnly && _centerTile) amountOfVertex += (ch*cv)*4;
			
			// Quad count: 8 border quads, 2 more per extra column or row, 1 centre quad unless
			// border only, and ch*cv-1 more when the centre is tiled, since the single centre
			// quad is already counted.
			int quads = (8 + (ch+cv-2)*2 + (_borderOnly?0:1) + (_centerTile?(ch*cv-1):0));
			// Rebuild mesh when a count changes, so no stale vertices or short index table remain
			if (meshUvs == null || meshUvs.Length != amountOfVertex || meshIndices.Length != quads*6) {
				meshUvs = new Vector2[amountOfVertex];
				meshVertices = new Vector3[amountOfVertex];
				meshColors = new Color32[amountOfVertex];
				meshIndices = new int[quads*6];
			}
			
			// Edit mesh
			System.Array.Clear(meshIndices, 0, meshIndices.Length);
			// The four corner quads, the first 24 indices of the 9-patch table, are always drawn
			// whatever the tiling settings.
			System.Array.Copy(kMeshIndices, 0, meshIndices, 0, 24); 
			offset = 24;
			
            float ox = 0.0f;
			float oy = 0.0f;

            // within the sprite mesh, apply x & y offsets to move origin of to anchor position
            switch ( anchor )
            {
                case Anchor.LowerLeft: break;
                // Anchor offsets are truncated to whole texels before scaling, so odd sizes shift
                // by half a texel rather than centring exactly.
                case Anchor.LowerCenter: ox = -(int)( dimensions.x / 2 ); break;
                case Anchor.LowerRight: ox = -(int)( dimensions.x ); break;
                case Anchor.MiddleLeft: break;
                case Anchor.MiddleCenter: ox = -(int)( dimensions.x / 2 ); break;
                case Anchor.MiddleRight: ox = -(int)( dimensions.x ); break;
                case Anchor.UpperLeft: break;
                case Anchor.UpperCenter: ox = -(int)( dimensions.x / 2 ); break;
                case Anchor.UpperRight: ox = -(int)( dimensions.x ); break;
            }
            switch ( anchor )
            {
                case Anchor.LowerLeft: break;
                case Anchor.LowerCenter: break;
                case Anchor.LowerRight: break;
                case Anchor.MiddleLeft: oy = -(int)( dimensions.y / 2 ); break;
                case Anchor.MiddleCenter: oy = -(int)( dimensions.y / 2 ); break;
                case Anchor.MiddleRight: oy = -(int)( dimensions.y / 2 ); break;
                case Anchor.UpperLeft: oy = -(int)( dimensions.y ); break;
                case Anchor.UpperCenter: oy = -(int)( dimensions.y ); break;
                case Anchor.UpperRight: oy = -(int)( dimensions.y ); break;
            }

            // scale offsets to sprite units
            ox *= uvTexel.x;
            oy *= uvTexel.y;

            // The collider keeps its existing z centre and depth; only x and y follow the sprite.
            float myColliderZOffset = boxCollider != null ? boxCollider.center.z : 0.0f;
            float myColliderZSize = boxCollider != null ? boxCollider.size.z : 1.0f;

            boundsCenter.Set( this.scale.x * ( width * 0.5f + ox ), this.scale.y * ( height * 0.5f + oy ), myColliderZOffset );
            boundsSize.Set( this.scale.x * ( width ), this.scale.y * ( height ), myColliderZSize );
			
			
			// Convert uvs into ranges 0f,borderLeft,1f-borderRight,1f
			
			Vector2[] spriteUvs = def.uvs;
			Vector2 xuv = def.uvs[1]-def.uvs[0]; // X unit 
    		Vector2 yuv = def.uvs[2]-def.uvs[0]; // Y unit					
				
			Vector3 vertexLayoutOffset = new Vector3(ox, oy, 0);
						
			// Set vertices and UVs												
			Vector3[] rowOrigins = new Vector3[] { 
				vertexLayoutOffset,
				vertexLayoutOffset+ new Vector3(0,borderBottom,0),
				vertexLayoutOffset+ new Vector3(0,height-borderTop,0),
				vertexLayoutOffset+ new Vector3(0,height,0)
			};
			
			// UV rows mirror the vertex rows, using the border ratios directly because they are
			// fractions of the sprite's UV extent.
			Vector2[] rowUvs = new Vector2[] {
				spriteUvs[0], spriteUvs[0]+yuv*this.borderBottom,
				spriteUvs[0]+yuv*(1 - this.borderTop), spriteUvs[0]+yuv
			};
			
			for (int i = 0; i < 4; i++)
            {
				meshVertices[i*4+0] = Vector3.Scale(rowOrigins[i], scale);
				meshVertices[i*4+1] = Vector3.Scale(rowOrigins[i]+new Vector3(borderLeft,0,0), scale);
				meshVertices[i*4+2] = Vector3.Scale(rowOrigins[i]+new Vector3(width-borderRight,0,0), scale);
				meshVertices[i*4+3] = Vector3.Scale(rowOrigins[i]+new Vector3(width,0,0), scale);
				
				meshUvs[i*4+0] = rowUvs[i];
				meshUvs[i*4+1] = rowUvs[i] + xuv*this.borderLeft;
				meshUvs[i*4+2] = rowUvs[i] + xuv*(1 - this.borderRight);
				meshUvs[i*4+3] = rowUvs[i] + xuv;
			}
						
			
			// Setup top side
			int voff = 16; // Amount of vertex in 9patch
			if(ch > 1)
			{
				// Tile width is already scaled, so dc is added to vertices that were scaled in the
				// loop above.
				float cellWidth = (innerCenterWidth / ch)*scale.x;
				Vector3 dc = Vector3.zero;
			
				int[] lIn = new int[] { 1,5,9,13 };
				int[] rIn = new int[] { 2,6,10,14 };
	
				for(int di = 1; di < ch; ++di)
				{
					dc.x += cellWidth;
					
					// Each step copies the left inner column moved right and gives it the right
					// inner UVs, closing the previous tile, then a second column at the same spot
					// restarts at the left inner UVs. Separate vertices are needed because one
					// vertex cannot hold two UVs.
					meshVertices[voff+0] = meshVertices[1] + dc;
					meshVertices[voff+1] = meshVertices[5] + dc;
					meshVertices[voff+2] = meshVertices[9] + dc;
					meshVertices[voff+3] = meshVertices[13] + dc;
					
					meshUvs[voff+0] = meshUvs[2];
					meshUvs[voff+1] = meshUvs[6];
					meshUvs[voff+2] = meshUvs[10];
					meshUvs[voff+3] = meshUvs[14];
		
					meshIndices[offset++] = lIn[0];
					meshIndices[offset++] = lIn[1];
					meshIndices[offset++] = voff+0;
					// Triangle 2
					meshIndices[offset++] = voff+0;
					meshIndices[offset++] = lIn[1];
					meshIndices[offset++] = voff+1;
					// Triangle 3
					meshIndices[offset++] = lIn[2];
					meshIndices[offset++] = lIn[3];
					meshIndices[offset++] = voff+2;
					// Triangle 4
					meshIndices[offset++] = voff+2;
					meshIndices[offset++] = lIn[3];
					meshIndices[offset++] = voff+3;
					
					voff+=4;
					
					meshVertices[voff+0] = meshVertices[voff-4];
					meshVertices[voff+1] = meshVertices[voff-3];
					meshVertices[voff+2] = meshVertices[voff-2];
					meshVertices[voff+3] = meshVertices[voff-1];
					meshUvs[voff+0] = meshUvs[1];
					meshUvs[voff+1] = meshUvs[5];
					meshUvs[voff+2] = meshUvs[9];
					meshUvs[voff+3] = meshUvs[13];
					
					lIn[0] = voff+0;
					lIn[1] = voff+1;
					lIn[2] = voff+2;
					lIn[3] = voff+3;
					
					voff+=4;
				}
			
				// Triangle 1
				meshIndices[offset++] = lIn[0];
				meshIndices[offset++] = lIn[1];
				meshIndices[offset++] = rIn[0];
				// Triangle 2
				meshIndices[offset++] = rIn[0];
				meshIndices[offset++] = lIn[1];
				meshIndices[offset++] = rIn[1];
				// Triangle 3
				meshIndices[offset++] = lIn[2];
				meshIndices[offset++] = lIn[3];
				meshIndices[offset++] = rIn[2];
				// Triangle 4
				meshIndices[offset++] = rIn[2];
				meshIndices[offset++] = lIn[3];
				meshIndices[offset++] = rIn[3];
			}
			else
			{
				// Copy in default values
				System.Array.Copy(kMeshIndices, 6*5, meshIndices, offset, 12); 
				offset += 12;
			}
			
			// Setup left/right side
			if(cv > 1)
			{
				float cellHeight = (innerCenterHeight / cv) * scale.y;
				Vector3 dc = Vector3.zero;
			
				int[] lIn = new int[] { 4,5,6,7 };
				int[] rIn = new int[] { 8,9,10,11 };
	
				for(int di = 1; di < cv; ++di)
				{
					dc.y += cellHeight;
					
					// The same scheme as the horizontal edges, turned on its side: rows 4 to 7 are
					// moved up and take the top inner UVs, then a copy restarts with the bottom
					// inner UVs.
					meshVertices[voff+0] = meshVertices[4] + dc;
					meshVertices[voff+1] = meshVertices[5] + dc;
					meshVertices[voff+2] = meshVertices[6] + dc;
					meshVertices[voff+3] = meshVertices[7] + dc;
					
					meshUvs[voff+0] = meshUvs[8];
					meshUvs[voff+1] = meshUvs[9];
					meshUvs[voff+2] = meshUvs[10];
					meshUvs[voff+3] = meshUvs[11];
		
					meshIndices[offset++] = lIn[0];
					meshIndices[offset++] = voff+0;
					meshIndices[offset++] = lIn[1];
					// Triangle 2
					meshIndices[offset++] = lIn[1];
					meshIndices[offset++] = voff+0;
					meshIndices[offset++] = voff+1;
					// Triangle 3
					meshIndices[offset++] = lIn[2];
					meshIndices[offset++] = voff+2;
					meshIndices[offset++] = lIn[3];
					// Triangle 4
					meshIndices[offset++] = lIn[3];
					meshIndices[offset++] = voff+2;
					meshIndices[offset++] = voff+3;
					
					voff+=4;
					
					meshVertices[voff+0] = meshVertices[voff-4];
					meshVertices[voff+1] = meshVertices[voff-3];
					meshVertices[voff+2] = meshVertices[voff-2];
					meshVertices[voff+3] = meshVertices[voff-1];
					meshUvs[voff+0] = meshUvs[4];
					meshUvs[voff+1] = meshUvs[5];
					meshUvs[voff+2] = meshUvs[6];
					meshUvs[voff+3] = meshUvs[7];
					
					lIn[0] = voff+0;
					lIn[1] = voff+1;
					lIn[2] = voff+2;
					lIn[3] = voff+3;
				
					voff+=4;
				}
		
				// Triangle 1
				meshIndices[offset++] = lIn[0];
				meshIndices[offset++] = rIn[0];
				meshIndices[offset++] = lIn[1];
				// Triangle 2
				meshIndices[offset++] = lIn[1];
				meshIndices[offset++] = rIn[0];
				meshIndices[offset++] = rIn[1];
				// Triangle 3
				meshIndices[offset++] = lIn[2];
				meshIndices[offset++] = rIn[2];
				meshIndices[offset++] = lIn[3];
				// Triangle 4
				meshIndices[offset++] = lIn[3];
				meshIndices[offset++] = rIn[2];
				meshIndices[offset++] = rIn[3];
			}
			else
			{
				// Without vertical tiling the middle-left and middle-right quads come from table
				// entries 42 to 53.
				System.Array.Copy(kMeshIndices, 6*7, meshIndices, offset, 12); 
				offset += 12;
			}
						
			if(!_borderOnly)
			{
				// Centre tiles start from vertex 5, the inner bottom-left corner, and step across
				// then up, each with the full centre UV rectangle.
				if(_centerTile && (cv > 1 || ch > 1))
				{
					// Size of each tile
					Vector2 tileSize = new Vector2((innerCenterWidth / ch)*scale.x,(innerCenterHeight / cv)*scale.y);
					Vector3 rowStart = meshVertices[5];						
					Vector3[] tileCorners = new Vector3[] { Vector3.zero, new Vector3(0,tileSize.y,0), new Vector3(tileSize.x,0,0), new Vector3(tileSize.x,tileSize.y,0) };
					
					for(int di = 0; di < cv; ++di)
					{
						Vector3 v = rowStart;
						
						for(int dj = 0; dj < ch; ++dj)
						{
							meshVertices[voff+0] = v + tileCorners[0];
							meshVertices[voff+1] = v + tileCorners[1];
							meshVertices[voff+2] = v + tileCorners[2];
							meshVertices[voff+3] = v + tileCorners[3];
							
							meshUvs[voff+0] = meshUvs[5];
							meshUvs[voff+1] = meshUvs[9];
							meshUvs[voff+2] = meshUvs[6];
							meshUvs[voff+3] = meshUvs[10];
		
							// Triangle 1
							meshIndices[offset++] = voff+0;
							meshIndices[offset++] = voff+1;
							meshIndices[offset++] = voff+2;
							// Triangle 2
							meshIndices[offset++] = voff+2;
							meshIndices[offset++] = voff+1;
							meshIndices[offset++] = voff+3;
							
							voff+=4;
							v.x += tileSize.x;
						}
							
						rowStart.y += tileSize.y;
					}
				}
				else
				{
					// A single stretched centre quad is used when tiling is off or there is only
					// one tile.
					System.Array.Copy(kMeshIndices, 6*4, meshIndices, offset, 6); 
					offset += 6;
				}
			}
		} else {
			
			// Zero area vertices.
			for (int i = 0; i < vertices.Length; ++i) {
				// Sprites whose definition does not have exactly four positions are collapsed to
				// zero area instead of sliced.
				vertices[i] = Vector3.zero;
			}
		}
	}
	
	// Make data visible to Unity
	public override void Build()
	{
		SetGeometry(meshVertices, meshUvs);
		SetColors(meshColors);
		
		// The mesh is recreated when missing, as Build can run through an update before Awake has
		// created it.
		if (mesh == null) {
			mesh = new Mesh();
			mesh.hideFlags = HideFlags.DontSave;
		} else {
			// Clearing first avoids a mismatch between the new vertex count and the old triangle
			// indices when arrays are assigned.
			mesh.Clear();
		}

		mesh.vertices = meshVertices;
		mesh.colors32 = meshColors;
		mesh.uv = meshUvs;
		mesh.triangles = meshIndices;
		mesh.RecalculateBounds();
		GetComponent<MeshFilter>().mesh = mesh;
	    UpdateCollider();
        UpdateMaterial();
    }

    /// <summary>
    /// Updates the sprite geometry.
    /// </summary>
    protected override void UpdateGeometry()
    {
        UpdateGeometryImpl();
    }

    /// <summary>
    /// Updates the colours.
    /// </summary>
    protected override void UpdateColors()
    {
        UpdateColorsImpl();
    }

    /// <summary>
    /// Updates the vertices.
    /// </summary>
    protected override void UpdateVertices()
    {
        UpdateGeometryImpl();
    }

	/// <summary>
	/// Updates the indices.
	/// </summary>
    private void UpdateIndices()
	{
		// Changes made before Awake only store the value; the mesh is built later.
		if(mesh != null) 
			Build();
	}


    /// <summary>
    /// Sets the color to the mesh
    /// </summary>
    protected void UpdateColorsImpl()
    {
        // An empty colour buffer means no geometry exists yet, so a full build is done instead.
        if ( meshColors == null || meshColors.Length == 0 )
        {
            Build();
        }
        else
        {
            SetColors( meshColors );
            mesh.colors32 = meshColors;
        }
    }

    /// <summary>
    /// Assigns the correct geometry to the mesh
    /// </summary>
    protected void UpdateGeometryImpl()
    {
        if ( meshVertices == null || meshVertices.Length == 0 )
        {
            Build();
        }
        else
        {
            // Only vertices and UVs are refreshed here; indices keep their last layout, so tiling
            // or size changes that alter vertex counts go through Build.
            SetGeometry( meshVertices, meshUvs );

            mesh.vertices = meshVertices;
            mesh.uv = meshUvs;
            mesh.RecalculateBounds();
            UpdateCollider();
        }
    }
    
	/// <summary>
	/// Updates the collider. Prevents rebuilding of the whole sprite.
	/// </summary>
	protected override void UpdateCollider()
	{
		if(CreateBoxCollider)
		{         			
			if(boxCollider == null)
			{
				boxCollider = GetComponent<BoxCollider>();
		        
				if(boxCollider == null)
					boxCollider = gameObject.AddComponent<BoxCollider>();
			}

			boxCollider.size = boundsSize;
			boxCollider.center = boundsCenter;
		}
		else if(boxCollider != null)
			Destroy(boxCollider);
	}
	
	    /// <summary>
    /// Creates a box collider for the sprite.
    /// </summary>
    protected override void CreateCollider()
    {
        UpdateCollider();
    }
	
	/// <summary>
	/// Updates the sprite material when required.
	/// </summary>
	protected override void UpdateMaterial()
	{
		// The material is replaced only when it differs, avoiding a new material instance on each
		// update.
		if (renderer.sharedMaterial != collectionInst.spriteDefinitions[spriteId].materialInst)
			renderer.material = collectionInst.spriteDefinitions[spriteId].materialInst;
	}
	
	protected override int GetCurrentVertexCount()
	{
		return amountOfVertex;
	}
}
