// Stand-in for the Unity engine: sprites, particles, the animator and the grid, with only the
// members that the game's scripts call. Nothing is drawn; each keeps the state the scripts set.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
        public Sprite sprite { get; set; }
        public bool enabled { get; set; } = true;
    }

    public class ParticleSystem : Component
    {
        private bool _emissionEnabled = true;

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        // A copy that writes through to its system, as in Unity.
        public struct EmissionModule
        {
            private readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system)
            {
                _system = system;
            }

            public bool enabled
            {
                get { return _system._emissionEnabled; }
                set { _system._emissionEnabled = value; }
            }
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            _bools[name] = value;
        }
    }

    public class Grid : Component
    {
        public Vector3 cellSize { get; set; } = new Vector3(1, 1, 0);

        // The grid's position plus (cell + 0.5) times the cell size.
        public Vector3 GetCellCenterWorld(Vector3Int position)
        {
            return transform.position + Vector3.Scale(new Vector3(position.x + 0.5f, position.y + 0.5f, position.z + 0.5f), cellSize);
        }
    }
}

namespace UnityEngine.Tilemaps
{
    public class TileBase : Object
    {
    }

    public class Tile : TileBase
    {
    }

    public class Tilemap : Component
    {
        private readonly Dictionary<Vector3Int, TileBase> _tiles = new Dictionary<Vector3Int, TileBase>();

        // A null tile clears the cell.
        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null)
            {
                _tiles.Remove(position);
                return;
            }
            _tiles[position] = tile;
        }

        public TileBase GetTile(Vector3Int position)
        {
            return _tiles.TryGetValue(position, out TileBase tile) ? tile : null;
        }

        // No renderer is rebuilt, so there is nothing to redraw.
        public void RefreshAllTiles()
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = new Color(0, 0, 0, 1);
    }

    public class Image : Behaviour
    {
        public RectTransform rectTransform { get; } = new RectTransform();
    }
}

namespace UnityEngine
{
    public class RectTransform
    {
        public Vector2 sizeDelta { get; set; }
    }
}
