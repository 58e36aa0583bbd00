public class Group { }
