/*
 * Provides hover spots for flying enemies as a scene singleton. Start collects every object tagged
 * FlyingObjectPath, records its name, position and neighbours within 12 units, and then
 * deactivates the markers. FindNearestPlace releases a caller's previous spot, then grants the
 * nearest spot no other caller holds. Two dictionaries keep the claims: instance ID to node name,
 * and node name to an unused byte that only marks it as taken. Each caller holds at most one node
 * and each node at most one caller.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine; 

public class UfoManager : MonoBehaviour {
   private static UfoManager _instance;
   public static UfoManager Instance { get { return _instance; } }  
   private class PathNode
   {   
       public PathNode(string name, Vector3 position, List<PathVector> neighbours)
        {
            Name = name;
            Position = position;
            this.neighbours = neighbours;
        }

        public string Name {get; private set;}

        public Vector3 Position {get; private set;}

        public List<PathVector> neighbours {get; private set;}

        internal void SortNeighbours()
       {
           this.neighbours = neighbours.OrderBy(o => o.Distance).ToList();
       }
   }  

    private class PathVector
   {   
       public PathVector(string name, float distance, Vector3 position)
        {
            Name = name;
            Distance = distance;
            Position = position;
        }

        public string Name {get; private set;}

        public float Distance {get; private set;}

        public Vector3 Position {get; private set;}
   }
      

   /// <summary>
   /// Holds every generated node, including nodes whose names duplicate one already in _paths.
   /// </summary>
   private List<PathNode> flyingObjecPaths = new List<PathNode>();     

   /// <summary>
   /// Keyed by marker name; if names repeat, the first marker with that name wins.
   /// </summary>
   private Dictionary<string,PathNode> _paths = new Dictionary<string,PathNode>();
   private Dictionary<int, string> _registrations_ufo = new Dictionary<int, string>();
   private Dictionary<string, byte> _registrations_path = new Dictionary<string, byte>();


   private void Awake()
   {
       if (_instance != null && _instance != this)
       {
           Destroy(gameObject);
       } 
       else 
       {
           _instance = this;
       }       
   }

   private void Start() {
    
       GameObject [] paths = GameObject.FindGameObjectsWithTag("FlyingObjectPath");
    
       GeneratePaths(paths);
   }    

   private void Update() {    
   }     
   
   /// <summary>
   /// Distances are measured from the requested position to every node, and the nodes are sorted
   /// ascending. The first node nobody holds is claimed. If all nodes are taken, the nearest is
   /// returned unclaimed and shared. At least one node must exist for sortedList[0].
   /// </summary>
   internal Vector3 FindNearestPlace(int instanceId, Vector3 position){

       List<PathVector> tempPathVectors = new List<PathVector>();

       // Releasing first makes the caller's own old spot available again and keeps the later Add
       // from finding a duplicate key.
       RemoveInstanceRegistration(instanceId);

        foreach (KeyValuePair<string, PathNode>  flyingObjecPath in _paths)
        {            
            float distance = Vector3.Distance(position, flyingObjecPath.Value.Position);                     
            PathVector pathVector = new PathVector(flyingObjecPath.Key, distance, flyingObjecPath.Value.Position);          
            tempPathVectors.Add(pathVector);
        }

        var sortedList = tempPathVectors.OrderBy(o => o.Distance).ToList();
    
        foreach (PathVector flyingObjecPath in sortedList) 
        {
           if(!_registrations_path.ContainsKey(flyingObjecPath.Name))
                {
                    _registrations_ufo.Add(instanceId,flyingObjecPath.Name);
                    _registrations_path.Add(flyingObjecPath.Name,0);
                    return flyingObjecPath.Position;    
                }         
        }
               
        return sortedList[0].Position;
   }

   /// <summary>
   /// Removes both sides of the claim together, so the two dictionaries stay in step; unknown IDs
   /// are ignored.
   /// </summary>
   internal void RemoveInstanceRegistration(int instanceId)
   {
        if(_registrations_ufo.ContainsKey(instanceId))
        { 
            string name = _registrations_ufo[instanceId];
            _registrations_ufo.Remove(instanceId);
            _registrations_path.Remove(name);
        }
   }

   private void GeneratePaths(GameObject [] paths)
   {        
        for(int i = 0; i< paths.Length; i++) 
        {           
          Vector3 parentPosition = paths[i].transform.position;        
          List<PathVector> neighbours = new List<PathVector>();

          for(int j = 0; j<paths.Length; j++)
          {
             // Markers are compared by name, so markers sharing a name never become each other's
             // neighbours.
             if(paths[i].gameObject.name!=paths[j].gameObject.name){

                Vector3 childPosition = paths[j].transform.position;
                float distance = Vector3.Distance(parentPosition,childPosition);
                
                // Example: markers 10 units apart are neighbours, and markers 12 or more apart are
                // not.
                if(distance < 12)
                {
                    PathVector neighbour = new PathVector(paths[j].gameObject.name,distance,childPosition);
                    neighbours.Add(neighbour);
                }
             }           
          } 
          
          PathNode pathNode = new PathNode(paths[i].gameObject.name,parentPosition,neighbours);

          if(!_paths.ContainsKey(pathNode.Name))
            _paths.Add(pathNode.Name, pathNode);

          // Neighbours end up ordered nearest first.
          pathNode.SortNeighbours();

          flyingObjecPaths.Add(pathNode);          
        }

        for(int i = 0; i<paths.Length; i++)
        {        
          // Markers are hidden only after every position has been read, so no marker is turned off
          // before the others measure against it.
          paths[i].SetActive(false);
        }
            
   }
}
