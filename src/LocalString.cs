/// <summary>
/// Holds one localizable text entry: a Constant key plus French, English, Spanish, Italian and
/// German text. Each is a plain get/set property over a private field, which XmlSerializer can read
/// and write.
/// </summary>
public class LocalString
{

   private string constant;
   private string fr;
   private string en;
   private string es;
   private string de;
   private string it;

   public string Constant
   {
      get {return constant;}
      set {constant = value;}
   }
   public string FR
   {
      get {return fr;}
      set {fr = value;}
   }
   public string EN
   {
      get {return en;}
      set {en = value;}
   }
   public string ES
   {
      get {return es;}
      set {es = value;}
   }
   public string IT
   {
      get {return it;}
      set {it = value;}
   }
   public string DE
   {
      get {return de;}
      set {de = value;}
   }

}
