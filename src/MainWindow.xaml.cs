/*
 * Replays a recorded game against a game server, sending each stored move on behalf of the player
 * who made it. When the window loads, the server address and player count come from the config
 * file of the game executable. The single button first opens a replay file, where PLAYER lines
 * open one socket per player and run its handshake and BEGIN…END lines fill a queue. After that
 * the button starts or pauses a timer, and each tick sends one queued move. Coup and Joueur raise
 * PropertyChanged so the window can show the move count and the current player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using System.Net.Sockets;
using System.Configuration;
using System.IO;
using System.ComponentModel;
using System.Timers;

namespace GameReplay
{
  /// <summary>
  /// Logique d'interaction pour MainWindow.xaml
  /// </summary>

  public partial class MainWindow : Window, INotifyPropertyChanged
  {

    private const string nomexe = "VampiresVSWerewolves.exe";

    /// <summary>
    /// AutoReset is set to false in the constructor, so Interval sets the delay before the next
    /// single tick rather than a fixed period.
    /// </summary>
    private Timer Timer = new Timer(1000);                // 1 sec

    /// <summary>
    /// Play state driven by button1_Click and Timer_Elapsed: 0 waiting for a file, 1 loaded or
    /// paused, 2 playing, 4 finished.
    /// </summary>
    private int etat;

    private IPEndPoint ipep;
    private int NB_PLAYERS;
    private int MAX_COUPS;

    /// <summary>
    /// Three-byte ASCII tags that open the messages sent to the server.
    /// </summary>
    private static byte[] NME = Encoding.ASCII.GetBytes("NME");
    private static byte[] ATK = Encoding.ASCII.GetBytes("ATK");
    private static byte[] MOV = Encoding.ASCII.GetBytes("MOV");

    private string[] playerNames;
    private Socket[] players;
    /// <summary>
    /// Each item is one replay line split on spaces, consumed one per tick.
    /// </summary>
    private Queue<string[]> queue = new Queue<string[]>();

    public int Coup
    {
      get { return current_coup; }
      set {
        if (value != this.current_coup)
        {
          this.current_coup = value;
          if (this.PropertyChanged != null)
          {
            this.PropertyChanged(this, new PropertyChangedEventArgs("Coup"));
          }
        }
      }
    }

    public string Joueur
    {
      get { return current_joueur; }
      set
      {
        if (value != this.current_joueur)
        {
          this.current_joueur = value;
          if (this.PropertyChanged != null)
          {
            this.PropertyChanged(this, new PropertyChangedEventArgs("Joueur"));
          }
        }
      }
    }

    private int current_coup;
    private string current_joueur;

    public MainWindow()
    {
      InitializeComponent();
      this.intervalle.TextChanged += new TextChangedEventHandler(intervalle_TextChanged);
      this.Timer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
      // One tick at a time: Timer_Elapsed starts the timer again once its move is sent.
      this.Timer.AutoReset = false;
      this.Loaded += new RoutedEventHandler(MainWindow_Loaded);
    }

    private void MainWindow_Loaded(object sender, RoutedEventArgs e)
    {
      // The config is looked up next to the working directory, not next to this program. The ip
      // and port keys are read without a null check. If players or maxcoups is absent, that field
      // keeps the value 0.
      System.Configuration.Configuration rConfig = ConfigurationManager.OpenExeConfiguration(Path.Combine(Environment.CurrentDirectory, nomexe));
      var n = rConfig.AppSettings.Settings;
      this.ipep = new IPEndPoint(IPAddress.Parse(n["ip"].Value), int.Parse(n["port"].Value));
      var s = n["players"]?.Value;
      if (s != null)
      {
        this.NB_PLAYERS = int.Parse(s);
        if (this.NB_PLAYERS < 1 || this.NB_PLAYERS > 2) throw new Exception("Nombre de joueurs incorrect");
      }
      s = n["maxcoups"]?.Value;
      if (s != null)
      {
        this.MAX_COUPS = int.Parse(s);
        if (this.MAX_COUPS < 2) throw new Exception("Nombre de coups incorrect");
      }
      // Both arrays are indexed by the player number read from PLAYER lines, so they must exist
      // before ChargerFichier runs.
      this.playerNames = new string[this.NB_PLAYERS];
      this.players = new Socket[this.NB_PLAYERS];
    }

    /// <summary>
    /// Synchronized locks on the instance, so a tick cannot overlap another tick on this window.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    private void Timer_Elapsed(object sender, ElapsedEventArgs e)
    {
      // Once a tick has fired (AutoReset is false), setting Interval raises Elapsed again even after
      // Pause or the end; such a tick outside play does nothing.
      if (this.etat != 2) return;
      if (queue.Count == 0)
      {
        this.Timer.Stop();
        this.etat = 4;
        // Elapsed runs off the UI thread, so the button is changed through its Dispatcher.
        this.button1.Dispatcher.Invoke(new Action(delegate()
          {
            this.button1.Content = "FIN";
          }));
        return;
      }
      var l = this.queue.Dequeue();
      // The last character of the first word is taken as a one-digit player index; for example
      // "J1" gives player 1.
      var c = l[0][l[0].Length - 1];
      var j = int.Parse(c.ToString());
      this.Joueur = this.playerNames[j];
      // 1. Attendre UPD pour joueur
      this.WaitForUPD(this.players[j]);
      // For MOV, the words from the fourth onward become the move bytes and the third word is not
      // read. For ATK, the third and fourth words are x and y. Any other verb sends nothing, but
      // the move is still counted.
      switch (l[1])
      {
        case "MOV":                 // déplacer des vampires
          var l2 = new List<byte>();
          for (int i = 3; i < l.Length; i++) l2.Add(byte.Parse(l[i]));
          this.Move(this.players[j], l2.ToArray());
          break;
        case "ATK":                 // attaque
          this.Attack(this.players[j], byte.Parse(l[2]), byte.Parse(l[3]));
          break;
      }
      this.Coup++;
      // If Pause was pressed during this tick, etat is no longer 2 and the timer stays stopped.
      if (this.etat == 2) this.Timer.Start();
    }

    private void intervalle_TextChanged(object sender, TextChangedEventArgs e)
    {
      int k;
      if (int.TryParse(this.intervalle.Text, out k) && k > 0)
      {
        // The box holds seconds; a change takes effect at the next tick, and a value of 0 or less
        // is ignored, as Interval takes only positive values.
        this.Timer.Interval = k * 1000;
      }
    }

    private void button1_Click(object sender, RoutedEventArgs e)
    {
      switch (this.etat)
      {
        case 0:                 // en cours de choisir un fichier
          Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
          if (dlg.ShowDialog() == true)
          {
            try
            {
              this.ChargerFichier(dlg.FileName);
            }
            catch
            {
              MessageBox.Show("Impossible de charger le fichier");
              return;
            }
            // A failed load returns before this line, so the state stays at 0 and the user can
            // pick another file.
            this.etat++;
            this.button1.Content = "Jouer";
            this.Joueur = this.playerNames[0];
            this.Coup = 0;
          }
          break;
        case 1:                 // fichier chargé et prêt à démarrer
          this.Timer.Start();
          this.etat++;
          this.button1.Content = "Pause";
          break;
        case 2:                 // en cours d'exécution, on pose une pause
          this.Timer.Stop();
          // Going back to 1 lets the next click restart the timer, which continues from the next
          // queued line.
          this.etat--;
          this.button1.Content = "Jouer";
          break;
        case 3:                 // en pause - on relance
          break;
        case 4:                 // en fin de jeu
          break;
      }
    }

    private void ChargerFichier(string p)
    {
      using (StreamReader sr = new StreamReader(p))
      {
        string s;
        while ((s = sr.ReadLine()) != null)
        {
          // Lines starting with # are comments, both before BEGIN and inside the BEGIN block.
          if (!s.StartsWith("#"))
          {
            if (s == "BEGIN")
            {
              while ((s = sr.ReadLine()) != null)
              {
                if (!s.StartsWith("#"))
                {
                  if (s.StartsWith("END")) break;
                  var l = s.Split(' ');
                  this.queue.Enqueue(l);
                }
              }
              // Only the first BEGIN block is read, and any lines after it are ignored.
              break;
            }
            else if (s.StartsWith("PLAYER"))                // Renseigner les joueurs et charger leurs infos
            {
              // The expected form is "PLAYER index name", with the index used directly in
              // playerNames and players.
              var l = s.Split(' ');
              var p1 = int.Parse(l[1]);
              this.playerNames[p1] = l[2];
              this.players[p1] = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
              this.players[p1].Connect(this.ipep);
              this.players[p1].Send(NME);
              // The name length goes as a single byte, so Convert.ToByte throws for names over 255
              // characters, and ChargerFichier then fails.
              this.players[p1].Send(new byte[] { Convert.ToByte(this.playerNames[p1].Length) });
              this.players[p1].Send(System.Text.Encoding.ASCII.GetBytes(this.playerNames[p1]));
              // The server must answer in this order: SET, HUM, HME, then MAP or UPD. Any other
              // tag throws.
              this.WaitForSET(this.players[p1]);
              this.WaitForHUM(this.players[p1]);
              this.WaitForHME(this.players[p1]);
              this.WaitForUPD(this.players[p1]);
            }
          }
        }
        sr.Close();
      }
    }

    /// <summary>
    /// Reads a 4-byte header whose last byte is a cell count, then count × 5 bytes; for example, a
    /// count of 3 waits for 15 more bytes. An END header returns with nothing more read.
    /// </summary>
    private void WaitForUPD(Socket socket)
    {
      // Up to 255 cells of 5 bytes each.
      byte[] reponse = new byte[255 * 5];

      // attendre UPD
      while (socket.Available < 4) System.Threading.Thread.Sleep(100);
      socket.Receive(reponse, 4, SocketFlags.Partial);
      if (System.Text.Encoding.ASCII.GetString(reponse, 0, 3) == "END") return;
      if (!(System.Text.Encoding.ASCII.GetString(reponse, 0, 3) == "MAP" || System.Text.Encoding.ASCII.GetString(reponse, 0, 3) == "UPD")) throw new Exception("Erreur, attendu: MAP ou UPD");
      if (reponse[3] > 0)
      {
        while (socket.Available < reponse[3] * 5) System.Threading.Thread.Sleep(100);
        socket.Receive(reponse, reponse[3] * 5, SocketFlags.Partial);
      }
    }
    /// <summary>
    /// Reads exactly 5 bytes and checks only the HME tag. The other two bytes are discarded.
    /// </summary>
    private void WaitForHME(Socket socket)
    {
      byte[] reponse = new byte[5];

      // attendre HME
      while (socket.Available < 5) System.Threading.Thread.Sleep(100);
      socket.Receive(reponse, 5, SocketFlags.Partial);
      if (System.Text.Encoding.ASCII.GetString(reponse, 0, 3) != "HME") throw new Exception("Erreur, attendu: HME");
    }

    /// <summary>
    /// After the 4-byte header, it reads count × 2 bytes. The 1024-byte buffer holds up to 255 × 2.
    /// </summary>
    private void WaitForHUM(Socket socket)
    {
      byte[] reponse = new byte[1024];

      // attendre HUM
      while (socket.Available < 4) System.Threading.Thread.Sleep(100);
      socket.Receive(reponse, 4, SocketFlags.Partial);
      if (System.Text.Encoding.ASCII.GetString(reponse, 0, 3) != "HUM") throw new Exception("Erreur, attendu: HUM");
      while (socket.Available < reponse[3] * 2) System.Threading.Thread.Sleep(100);
      socket.Receive(reponse, reponse[3] * 2, SocketFlags.Partial);
    }

    /// <summary>
    /// Reads exactly 5 bytes and checks only the SET tag.
    /// </summary>
    private void WaitForSET(Socket socket)
    {
      while (socket.Available < 5) System.Threading.Thread.Sleep(100);
      byte[] reponse = new byte[5];

      // attendre SET
      socket.Receive(reponse, 5, SocketFlags.Partial);
      if (System.Text.Encoding.ASCII.GetString(reponse, 0, 3) != "SET") throw new Exception("Erreur, attendu: SET");
    }

    /// <summary>
    /// x0,y0,n,xf,yf, ...
    /// </summary>
    private void Move(Socket socket, params byte[] bytes)
    {
      // Bytes must come in groups of five. For example, 10 bytes give n = 2 and a 13-byte message:
      // tag, count, then the ten bytes. Seven bytes give n = 1, and since 5 ≠ 7 the method throws.
      int n = bytes.Length / 5;
      if (n * 5 != bytes.Length) throw new ArgumentException("Nb de paramètres incorrects");
      var l = new List<byte>();
      l.AddRange(MOV);
      l.Add((byte)n);
      for (int i = 0; i < bytes.Length; i += 5)
      {
        Console.WriteLine("Déplacement de {0} vampire(s) de ({1},{2}) à ({3},{4})", bytes[i + 2], bytes[i], bytes[i + 1], bytes[i + 3], bytes[i + 4]);
        l.Add(bytes[i]);
        l.Add(bytes[i + 1]);
        l.Add(bytes[i + 2]);
        l.Add(bytes[i + 3]);
        l.Add(bytes[i + 4]);
      }
      socket.Send(l.ToArray());
    }

    /// <summary>
    /// Sends a 5-byte message: the ATK tag followed by x and y.
    /// </summary>
    private void Attack(Socket socket, byte x, byte y)
    {
      Console.WriteLine("Attaque sur ({0},{1})", x, y);
      var l = new List<byte>();
      l.AddRange(ATK);
      l.Add(x);
      l.Add(y);
      socket.Send(l.ToArray());
    }

    public event PropertyChangedEventHandler PropertyChanged;
  }
}
