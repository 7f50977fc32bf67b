// Stand-in for the game's server (VampiresVSWerewolves), not the game: it speaks only the part of
// the protocol that GameReplay uses, on one fixed starting map, applies no rule and prints each
// move it receives.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace VampiresVSWerewolves
{
  class Program
  {
    // Carte de départ : 5 lignes, 10 colonnes.
    private const byte LIGNES = 5;
    private const byte COLONNES = 10;
    // Maisons : x, y, humains.
    private static byte[][] maisons = { new byte[] { 2, 2, 4 }, new byte[] { 9, 0, 2 }, new byte[] { 9, 4, 3 } };
    // Départ de chaque joueur : x, y, vampires, loups-garous.
    private static byte[][] departs = { new byte[] { 4, 1, 4, 0 }, new byte[] { 4, 3, 0, 4 } };

    static void Main()
    {
      var n = ConfigurationManager.AppSettings;
      int nbJoueurs = int.Parse(n["players"]);
      int maxCoups = int.Parse(n["maxcoups"]);
      var ecoute = new TcpListener(IPAddress.Parse(n["ip"]), int.Parse(n["port"]));
      ecoute.Start();
      Console.WriteLine("En attente de {0} joueur(s) sur {1}", nbJoueurs, ecoute.LocalEndpoint);
      var joueurs = new NetworkStream[nbJoueurs];
      var noms = new string[nbJoueurs];
      // Cases occupées : x, y, humains, vampires, loups-garous.
      var cases = maisons.Select(m => new byte[] { m[0], m[1], m[2], 0, 0 })
        .Concat(departs.Take(nbJoueurs).Select(d => new byte[] { d[0], d[1], 0, d[2], d[3] })).ToList();
      try
      {
        for (int j = 0; j < nbJoueurs; j++)
        {
          joueurs[j] = ecoute.AcceptTcpClient().GetStream();
          if (Encoding.ASCII.GetString(Lire(joueurs[j], 3)) != "NME") throw new IOException("Erreur, attendu: NME");
          noms[j] = Encoding.ASCII.GetString(Lire(joueurs[j], Lire(joueurs[j], 1)[0]));
          Console.WriteLine("Joueur {0} : {1}", j, noms[j]);
          Envoyer(joueurs[j], "SET", LIGNES, COLONNES);
          Envoyer(joueurs[j], "HUM", maisons.Select(m => m.Take(2).ToArray()).ToList());
          Envoyer(joueurs[j], "HME", departs[j][0], departs[j][1]);
          Envoyer(joueurs[j], "MAP", cases);
        }
        for (int coup = 0, j = 0; coup < maxCoups; coup++, j = (j + 1) % nbJoueurs)
        {
          Envoyer(joueurs[j], "UPD", 0);             // aucune case changée
          var commande = Encoding.ASCII.GetString(Lire(joueurs[j], 3));
          if (commande == "MOV")
          {
            var groupes = Lire(joueurs[j], Lire(joueurs[j], 1)[0] * 5);
            for (int i = 0; i < groupes.Length; i += 5)
              Console.WriteLine("{0} : déplacement de {1} de ({2},{3}) à ({4},{5})", noms[j], groupes[i + 2], groupes[i], groupes[i + 1], groupes[i + 3], groupes[i + 4]);
          }
          else if (commande == "ATK")
          {
            var cible = Lire(joueurs[j], 2);
            Console.WriteLine("{0} : attaque sur ({1},{2})", noms[j], cible[0], cible[1]);
          }
          else throw new IOException("Erreur, attendu: MOV ou ATK");
        }
        Console.WriteLine("Fin de la partie après {0} coups", maxCoups);
        foreach (var joueur in joueurs)
        {
          Envoyer(joueur, "END");
          Envoyer(joueur, "BYE");
          joueur.Close();
        }
      }
      catch (IOException e)
      {
        Console.WriteLine(e.Message);
      }
      ecoute.Stop();
    }

    // Lit exactement nb octets ; un joueur qui se déconnecte arrête la partie.
    private static byte[] Lire(NetworkStream flux, int nb)
    {
      var donnees = new byte[nb];
      for (int lu = 0, r; lu < nb; lu += r)
        if ((r = flux.Read(donnees, lu, nb - lu)) == 0) throw new IOException("Joueur déconnecté");
      return donnees;
    }

    private static void Envoyer(NetworkStream flux, string commande, params byte[] donnees)
    {
      var message = Encoding.ASCII.GetBytes(commande).Concat(donnees).ToArray();
      flux.Write(message, 0, message.Length);
    }

    // Commande suivie du nombre d'éléments, puis des octets de chacun (HUM, MAP).
    private static void Envoyer(NetworkStream flux, string commande, List<byte[]> elements)
    {
      Envoyer(flux, commande, new[] { (byte)elements.Count }.Concat(elements.SelectMany(e => e)).ToArray());
    }
  }
}
